/*
 * Posts messages to a Slack webhook whose URL is given at construction. The text overload wraps
 * its arguments in a Payload and hands it to the Payload overload. That overload serializes the
 * Payload to JSON and sends it as the single form field payload in a POST.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace LimsConnect.Slack
{
    public class SlackClient
    {
        private readonly Uri _uri;

        private readonly Encoding _encoding = new UTF8Encoding();

        public SlackClient(string urlWithAccessToken)
        {
            // The Uri constructor rejects a malformed URL here, so a bad hook fails when the
            // client is built rather than at the first post.
            _uri = new Uri(urlWithAccessToken);
        }
        public void PostMessage(string text, string username = null, string channel = null)
        {
            Payload payload = new Payload()
            {
                Channel = channel,
                Username = username,
                Text = text,
            };

            PostMessage(payload);
        }
        public void PostMessage(Payload payload)
        {
            // With default serializer settings, a null Channel or Username is written as JSON null
            // rather than left out.
            string payloadJson = JsonConvert.SerializeObject(payload);

            using (WebClient client = new WebClient())
            {
                NameValueCollection data = new NameValueCollection();
                data["payload"] = payloadJson;

                // UploadValues sends the field form-urlencoded and blocks until the reply arrives;
                // a WebException from a failed request reaches the caller.
                var response = client.UploadValues(_uri, "POST", data);

                string responseText = _encoding.GetString(response);
            }
        }
    }
}
