/*
 * Offers one obsolete export call that blocks on a GET to the export route and wraps the result in
 * a completed task.
 */
namespace sytaRex
{
    using System;
    using System.Threading.Tasks;

    public class DataApi
    {
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        internal DataApi()
        {

        }

        [Obsolete("This is just for Integration Testing...")]
        public Task<object> ExportByRequest(string key, string fileType)
        {
            string url = $"/ExportData/{key}/{fileType}";
            return Task.FromResult(Http.GetAsync<object>(url).GetAwaiter().GetResult());
        }

    }
}
