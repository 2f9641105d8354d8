using System;
using System.Net;

namespace LimsConnect
{
    /// <summary>
    /// Extended webclient with timeout and cookie handling
    /// </summary>
    public class WebClientEx : WebClient
    {
        public WebClientEx()
            : this(new CookieContainer())
        {
        }

        public WebClientEx(CookieContainer cookies)
        {
            this.CookieContainer = cookies;
        }

        public int Timeout { get; set; }

        public CookieContainer CookieContainer { get; set; }

        protected override WebRequest GetWebRequest(Uri address)
        {
            // The timeout is applied to every request when set; otherwise the request keeps its
            // own default.
            WebRequest req = base.GetWebRequest(address);
            if (this.Timeout != 0)
                req.Timeout = this.Timeout;
            if (req is HttpWebRequest)
                (req as HttpWebRequest).CookieContainer = this.CookieContainer;

            // The cast after the type check throws for any request that is not HTTP, such as file:
            // or ftp: addresses.
            HttpWebRequest hwr = (HttpWebRequest)req;

            hwr.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            return hwr;
        }
    }
}
