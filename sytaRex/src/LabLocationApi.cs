/*
 * Gives typed access to the LabLocation repository, whose records have type LabLocatioInfo, by
 * forwarding each Api call with RepoName to the shared Common.Api. GetAllByRequest alone issues
 * its own GET on a fixed path through Common.Http and waits for it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Responses;

namespace sytaRex
{
    /// <summary>
    /// Every call is scoped to the "LabLocation" repository name.
    /// </summary>
    public class LabLocationApi
    {
        private const string RepoName = "LabLocation";
        /// <summary>
        /// Looked up from Common every time, so replacing Common's members takes effect on the next
        /// call.
        /// </summary>
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        /// <summary>
        /// Construction is restricted to this assembly.
        /// </summary>
        internal LabLocationApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<LabLocatioInfo>> GetAllByRequest()
        {
            var path = "/Entity/GetAll/LabLocation";
            // The result is taken synchronously, which blocks the calling thread and throws any
            // failure from here; Task.FromResult only wraps an already finished value.
            return Task.FromResult(Http.GetAsync<List<LabLocatioInfo>>(path).GetAwaiter().GetResult());
        }

        public Task<LabLocatioInfo> First(List<FieldFilterInfo> filters)
        {
            return this.Api.FirstOrDefault<LabLocatioInfo>(RepoName, filters:filters);
        }

        public Task<LabLocatioInfo> Get(string key)
        {
            return Api.Get<LabLocatioInfo>(RepoName, key);
        }

        public Task<IEnumerable<LabLocatioInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<LabLocatioInfo>(RepoName, filters, pageNumber, numberPerPage);
        }

        public Task<DataResults> Query(List<FieldFilterInfo> filters)
        {
            return Api.Query(RepoName, filters);
        }

        public Task<long> Delete(List<FieldFilterInfo> filters)
        {
            return Api.Delete(RepoName, filters);
        }

        public Task Delete(string key)
        {
            return Api.Delete(RepoName, key);
        }

        public Task<LabLocatioInfo> Upsert(LabLocatioInfo info, bool journalize = true)
        {
            return Api.Upsert(RepoName, info, journalize);
        }
    }
}
