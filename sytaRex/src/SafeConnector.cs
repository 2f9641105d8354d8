using System;
using System.Net;
using ALDANIX.Business;
using Polly;
using System.Net.Http;
using System.Threading.Tasks;

namespace sytaRex
{
    /// <summary>
    /// A wrapper for running HTTP requests against APIs safely, handling authentication and error detection.
    /// A consumer of this class will only need to know the URIs you want to hit on the ASP.
    /// </summary>
    public class SafeConnector : IDisposable
    {
        /// <summary>
        /// Created lazily on the first request and reused afterwards, so the session cookie and
        /// default headers persist across calls.
        /// </summary>
        private HttpClient _httpClient;
        private HttpClientHandler _httpClientHandler;
        private ConnectionSettings Settings;

        /// <summary>
        /// Create a new instance of the SafeConnector class.
        /// </summary>
        public SafeConnector(ConnectionSettings connectionSetup)
        {
            // JSON defaults are set up before any request, so serialization in the helpers uses
            // the same settings.
            ALDANIX.Business.JSON.SetupDefaultJsonSettings();
            this.Settings = connectionSetup;
        }

        #region Public Methods

        /// <summary>
        /// Calls a post including a payload. The returned object is parsed from the response and returned. The serializer uses Newtonsoft.Json.
        /// </summary>
        /// <typeparam name="T">The type to be returned by this method.</typeparam>
        /// <param name="uri">The relative Uri to call on.</param>
        /// <param name="input">The payload to pass. This is serialized using Newtonsoft.Json.</param>
        /// <returns>A typed task that returns an object of type T.</returns>
        public Task<T> PostAsync<T>(string uri, object input)
        {
            return InvokeAsync(client => client.PostAsJsonAsync(uri, input), response => response.Content.ReadAsAsync<T>());
        }
        
        /// <summary>
        /// Calls a post including a payload. The returned object is parsed from the response as a string and returned.
        /// </summary>
        /// <param name="uri">The relative Uri to call on.</param>
        /// <param name="input">The payload to pass. This is serialized using Newtonsoft.Json.</param>
        /// <returns>A typed task that returns an object of type T.</returns>
        public Task<string> PostAsync(string uri, object input)
        {
            return InvokeAsync(client => client.PostAsJsonAsync(uri, input), response => response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Uploads the byte array specified to the endpoint.
        /// </summary>
        /// <typeparam name="T">The type to be returned by this method.</typeparam>
        /// <param name="uri">The URI.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns>Task&lt;T&gt;.</returns>
        public Task<T> PostByteArrayAsync<T>(string uri, string filePath)
        {
            return InvokeAsync(client => client.PostAsFilesAsync(uri, filePath), response => response.Content.ReadAsAsync<T>());
        }

        /// <summary>
        /// Calls a get on the base Uri.
        /// </summary>
        /// <typeparam name="T">The type to be returned by this method.</typeparam>
        /// <param name="uri">The relative Uri to call on.</param>
        /// <returns>A typed task that returns an object of type T.</returns>

        public Task<T> GetAsync<T>(string uri)
        {
            return InvokeAsync(client => client.GetAsync(uri), response => response.Content.ReadAsAsync<T>());
        }

        /// <summary>
        /// Calls a get on the base Uri.
        /// </summary>
        /// <param name="url"></param>
        /// <returns>A typed task that returns an object of type T.</returns>
        public Task<string> GetAsync(string url)
        {
            return InvokeAsync(client => client.GetAsync(url), response => response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Calls a Put and returns a payload serialized from the response body. This uses Newtonsoft.Json for serialization.
        /// </summary>
        /// <typeparam name="T">The type to be returned by this method.</typeparam>
        /// <param name="url">The URL to call on.</param>
        /// <param name="input">The input parameter.</param>
        /// <returns>A typed task that returns an object of type T.</returns>
        public Task<T> PutAsync<T>(string url, object input)
        {
            return InvokeAsync(client => client.PutAsJsonAsync(url, input), response => response.Content.ReadAsAsync<T>());
        }

        /// <summary>
        /// Calls a Put.
        /// </summary>
        /// <param name="url">The URL to call on.</param>
        /// <param name="input">The input parameter.</param>
        /// <returns>A typed task that returns an object of type T.</returns>
        public Task<string> PutAsync(string url, object input)
        {
            return InvokeAsync(client => client.PutAsJsonAsync(url, input), response => response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Calls a Delete.
        /// </summary>
        /// <param name="url">The URL to call on.</param>
        /// <returns>A typed task that returns an object of type T.</returns>
        /// 
        public Task<string> DeleteAsync(string url)
        {
            return InvokeAsync(client => client.DeleteAsync(url), response => response.Content.ReadAsStringAsync());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Every public call funnels through here: the client is created if needed, the request is
        /// sent, and any non-success status becomes an exception.
        /// </summary>
        private async Task<T> InvokeAsync<T>(Func<HttpClient, Task<HttpResponseMessage>> operation, Func<HttpResponseMessage, Task<T>> actionOnResponse = null)
        {
            if (operation == null)
                throw new ArgumentNullException(nameof(operation));

            EnsureHttpClientCreated();

            // The response seen here is the one left after the retry handler has finished its
            // attempts.
            HttpResponseMessage response = await operation(_httpClient).ConfigureAwait(false);

            if (!response.IsSuccessStatusCode)
            {
                // The status code is also stored in Data["StatusCode"] so callers can inspect it
                // without parsing the message.
                var exception = new Exception($"ERROR: Request returned an error.\n StatusCode: {response.StatusCode}");
                exception.Data.Add("StatusCode", response.StatusCode);
                
                throw exception;
            }

            if (actionOnResponse != null)
                return await actionOnResponse(response).ConfigureAwait(false);

            // With no response action, the caller receives default(T), for example null for
            // reference types.
            return default(T);
        }

        public virtual void Dispose()
        {
            // The handler is disposed here because the client was built with disposeHandler set to
            // false.
            _httpClientHandler?.Dispose();
            _httpClient?.Dispose();
        }

        private void CreateHttpClient()
        {
            var cookies = new CookieContainer();
            // Cookies stay on so the session cookie is sent with every call; gzip and deflate
            // responses are decompressed automatically.
            _httpClientHandler = new HttpClientHandler { UseCookies = true, AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip };

            if (Settings.Proxy != null)
            {
                _httpClientHandler.UseProxy = true;
                _httpClientHandler.Proxy = Settings.Proxy;
            }

            _httpClientHandler.CookieContainer = cookies;
            ALDANIX.Business.JSON.Serialize(_httpClientHandler);

            // Seeds the session cookie for the base URL; ApiUrlBase must then be a valid absolute
            // URI or the Uri constructor throws.
            if (Settings.SessionId != null)
                cookies.Add(new Uri(Settings.ApiUrlBase), new Cookie(Settings.CookieName, Settings.SessionId));

            // The retry handler wraps the inner handler, so every request made through this client
            // is retried.
            _httpClient = new HttpClient(new HttpRetryMessageHandler(_httpClientHandler), false) { Timeout = Settings.Timeout };

            if (!string.IsNullOrWhiteSpace(Settings.ApiUrlBase))
                _httpClient.BaseAddress = new Uri(NormalizeBaseUrl(Settings.ApiUrlBase));

            var jsonAccept = new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue(Settings.DefaultBaseMediaType);

            if (!_httpClient.DefaultRequestHeaders.Accept.Contains(jsonAccept))
                _httpClient.DefaultRequestHeaders.Accept.Add(jsonAccept);

            // This value is captured once, when the client is created, and is not refreshed on
            // later requests.
            _httpClient.DefaultRequestHeaders.Add("Local-Time", DateTime.Now.ToString());
        }

        private void EnsureHttpClientCreated()
        {
            // This check is not synchronized, so concurrent first calls can each create a client.
            if (_httpClient == null)
                CreateHttpClient();
        }

        private static string ConvertToJsonString(object obj)
        {
            if (obj == null)
                return string.Empty;

            return ALDANIX.Business.JSON.Serialize(obj);
        }

        private static string NormalizeBaseUrl(string url)
        {
            // Base URL must end in a slash.
            if (!url.EndsWith("/"))
                return $"{url}/";

            return url;
        }

        #endregion

        /// <summary>
        /// Retries connection failures, timeouts and non-success responses up to 3 times after the
        /// first try.
        /// </summary>
        public class HttpRetryMessageHandler : DelegatingHandler
        {
            public HttpRetryMessageHandler(HttpClientHandler handler) : base(handler)
            {
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
            {
                var policy =
                    Policy
                        .Handle<HttpRequestException>()
                        .Or<TaskCanceledException>()
                        .OrResult<HttpResponseMessage>(x => !x.IsSuccessStatusCode)
                        .WaitAndRetryAsync(
                                      3,
                                      retryAttempt => TimeSpan.FromSeconds(Math.Pow(3, retryAttempt))
                                      );

                // The same request message is resent on each retry.
                return policy.ExecuteAsync(() => base.SendAsync(request, cancellationToken));
            }
        }
    }
}
