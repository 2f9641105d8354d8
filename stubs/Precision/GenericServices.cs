// Stand-in for the Precision LIMS vendor's generated web-service client (GenericServices) and the
// event-args classes that 002's Precision/PrecisionApi.cs delegates name; compiled into
// ALDANIX.EvlaTra. Only the members DataAccess calls. Each call is a JSON POST to {Url}/{method},
// answered by the Precision LIMS stand-in (stubs/PrecisionLims); the session cookie lives in CookieContainer.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ALDANIX.EvlaTra.Precision
{
    public class GenericServices : IDisposable
    {
        public string Url { get; set; }
        public CookieContainer CookieContainer { get; set; }
        public int Timeout { get; set; } = 100000;

        public bool UserLogin(string user, string password)
        {
            return Convert.ToBoolean(Call("UserLogin", new JObject { ["user"] = user, ["password"] = password }));
        }

        public void UserLogout()
        {
            Call("UserLogout", new JObject());
        }

        public object RunActionDirect(string actionId, object[] parameters, string user, string password)
        {
            return Call("RunActionDirect", new JObject
            {
                ["actionId"] = actionId,
                ["parameters"] = parameters == null ? null : JArray.FromObject(parameters),
                ["user"] = user,
                ["password"] = password
            });
        }

        public void Dispose()
        {
        }

        private object Call(string method, JObject body)
        {
            var request = (HttpWebRequest)WebRequest.Create(Url.TrimEnd('/') + "/" + method);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.Timeout = Timeout;
            request.CookieContainer = CookieContainer;
            var bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            using (var stream = request.GetRequestStream())
                stream.Write(bytes, 0, bytes.Length);
            try
            {
                using (var response = request.GetResponse())
                    return ToObject(Read(response));
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // The service's fault text becomes the exception message, as a SOAP fault would.
                throw new Exception($"{method} failed: {Read(ex.Response)}", ex);
            }
        }

        private static JToken Read(WebResponse response)
        {
            using (var reader = new JsonTextReader(new StreamReader(response.GetResponseStream())) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(reader);
        }

        private static object ToObject(JToken token)
        {
            return token is JArray array ? array.Select(ToObject).ToArray() : (token as JValue)?.Value;
        }
    }

    public class UserLoginCompletedEventArgs : AsyncCompletedEventArgs { public UserLoginCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class UserLoggedCompletedEventArgs : AsyncCompletedEventArgs { public UserLoggedCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class RunRESTActionsCompletedEventArgs : AsyncCompletedEventArgs { public RunRESTActionsCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class RunActionCompletedEventArgs : AsyncCompletedEventArgs { public RunActionCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
    public class RunActionDirectCompletedEventArgs : AsyncCompletedEventArgs { public RunActionDirectCompletedEventArgs(Exception e, bool c, object s) : base(e, c, s) { } }
}
