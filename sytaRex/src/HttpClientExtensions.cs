using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace sytaRex
{
    /// <summary>
    /// Http Client Extensions.
    /// </summary>
    /// <seealso cref="System.Net.Http.HttpClient" />
    public static class HttpClientExtensions
    {
        /// <summary>
        /// Posts as files asynchronous.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="requestUrl">The request URL.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns>Task&lt;HttpResponseMessage&gt;.</returns>
        public static Task<HttpResponseMessage> PostAsFilesAsync(this HttpClient client, string requestUrl, string filePath)
        {
            // Sends the file as a single multipart part, with both the field name and the file
            // name set to "file".
            MultipartFormDataContent multiContent = new MultipartFormDataContent();
            // The file stream opens immediately, so a missing path throws here before any request
            // is sent.
            multiContent.Add(new StreamContent(File.OpenRead(filePath)), "file", "file");

            return client.PostAsync(requestUrl, multiContent);
        }

        /// <summary>
        /// Posts as json asynchronous.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="client">The client.</param>
        /// <param name="requestUrl">The request URL.</param>
        /// <param name="theObj">The the object.</param>
        /// <returns>Task&lt;HttpResponseMessage&gt;.</returns>
        public static Task<HttpResponseMessage> PostAsJsonAsync<T>(this HttpClient client, string requestUrl, T theObj)
        {
            // The body is serialized with the shared ALDANIX.Business.JSON settings and sent as UTF-8
            // application/json.
            var content = new StringContent(ALDANIX.Business.JSON.Serialize(theObj), Encoding.UTF8, "application/json");
            return client.PostAsync(requestUrl, content);
        }

        /// <summary>
        /// Puts as json asynchronous.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="client">The client.</param>
        /// <param name="requestUrl">The request URL.</param>
        /// <param name="theObj">The the object.</param>
        /// <returns>Task&lt;HttpResponseMessage&gt;.</returns>
        public static Task<HttpResponseMessage> PutAsJsonAsync<T>(this HttpClient client, string requestUrl, T theObj)
        {
            // Uses the same serialization as PostAsJsonAsync, so both verbs send identical bodies.
            var content = new StringContent(ALDANIX.Business.JSON.Serialize(theObj), Encoding.UTF8, "application/json");
            return client.PutAsync(requestUrl, content);
        }

        /// <summary>
        /// Reads as asynchronous.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="content">The content.</param>
        /// <returns>Task&lt;T&gt;.</returns>
        public async static Task<T> ReadAsAsync<T>(this HttpContent content)
        {
            // Reads the whole body as a string before deserializing it with the shared JSON
            // settings.
            return ALDANIX.Business.JSON.Deserialize<T>(await content.ReadAsStringAsync());
        }
    }
}
