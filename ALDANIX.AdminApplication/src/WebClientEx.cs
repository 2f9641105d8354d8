/*
 * Extends WebClient so that each HTTP request it builds shares one cookie container and accepts
 * gzip or deflate compressed responses, with an optional timeout; WebClient calls GetWebRequest to
 * create each request.
 */
using System;
using System.Net;

namespace ALDANIX.AdminApplication
{
    public class WebClientEx : WebClient
    {
        public int Timeout { get; set; }
        public CookieContainer CookieContainer { get; set; }
        /// <summary>
        /// The parameterless constructor gives each instance its own empty container, so cookies
        /// carry over between calls on that instance only.
        /// </summary>
        public WebClientEx() : this(new CookieContainer())
        {
        }
        public WebClientEx(CookieContainer cookies)
        {
            CookieContainer = cookies;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            // Timeout is in milliseconds and, once set, replaces the request's own default on every
            // call, so set it before the first request.
            if (Timeout != 0)
                request.Timeout = Timeout;
            // Only HTTP requests get the cookie container and decompression; file and other
            // requests come back unchanged.
            if (request is HttpWebRequest)
            {
                (request as HttpWebRequest).CookieContainer = CookieContainer;
                HttpWebRequest webRequest = (HttpWebRequest)request;
                webRequest.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

                return webRequest;
            }
            else if (request is FileWebRequest)
            {
                return (FileWebRequest)request;
            }
            else
            {
                return request;
            }
        }

    }
}
