/*
 * Holds the address, credentials, proxy, timeout and session values the client connects with. Api
 * hands the whole object to the new SafeConnector and keeps it so Login can read UserName and
 * Password.
 */
namespace sytaRex
{
    using System;
    using System.Net;

    public class ConnectionSettings
    {
        public string ApiUrlBase { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public IWebProxy Proxy { get; set; }
        public TimeSpan Timeout { get; set; } = TimeSpan.FromHours(2);
        public string DefaultBaseMediaType { get; set; } = "application/json";
        public string SessionId { get; set; }
        public string CookieName { get; set; }
        public string Token { get; set; }
        public ProxySettings ProxySettings { get; set; }
    }

    public class ProxySettings
    {
        public string Url { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
