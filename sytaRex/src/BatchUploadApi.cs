/*
 * Sends batch data and spreadsheets to the server's batch routes and reads batch templates, using
 * the connector held in Common. UploadBatchData and SubmitBatchData post the same array to the
 * same route and differ only in how the reply comes back.
 */
namespace sytaRex
{
    using ALDANIX.Business.Entity;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public class BatchUploadApi
    {
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;


        internal BatchUploadApi()
        {

        }

        public Task<string> UploadBatchData(string modelKey, JObject[] entity)
        {
            string url = "entity/BatchUpload/" + modelKey;
            // Uses the non-generic PostAsync, whose task yields a string instead of a parsed list.
            return this.Http.PostAsync(url, entity);
            }


        public Task<List<JObject>> SubmitBatchData(string modelKey, JObject[] entity)
        {
            string url = "entity/BatchUpload/" + modelKey;
            return this.Http.PostAsync<List<JObject>>(url, entity);
        }

        public Task<List<JObject>> ImportBatchSpreadsheet(string templateKey, string filePath)
        {
            string url = "entity/BatchInput/" + templateKey;
            // Passes the local file path itself to PostByteArrayAsync, and targets the BatchInput
            // route rather than BatchUpload.
            return this.Http.PostByteArrayAsync<List<JObject>>(url, filePath);
        }

        public Task<List<BatchUploadInfo>> GetAllTemplates()
        {
            string url = "entity/BatchUpload";
            return this.Http.GetAsync<List<BatchUploadInfo>>(url);
        }

        public Task<BatchUploadInfo> GetTemplate(string templateKey)
        {
            string url = "entity/BatchUpload/" + templateKey;
            // A GET on the same route the upload methods post to, choosing one template by key.
            return this.Http.GetAsync<BatchUploadInfo>(url);
        }

    }
}
