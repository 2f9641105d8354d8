/*
 * Exposes the Facility repository as FacilityInfo through thin wrappers. Each wrapper adds
 * RepoName to its call on the shared Common.Api and returns that task unchanged. GetAllByRequest
 * is the exception: it fetches a fixed GetAll path through Common.Http.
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
    /// Every call is scoped to the "Facility" repository name.
    /// </summary>
    public class FacilityApi
    {
        private const string RepoName = "Facility";
        /// <summary>
        /// Common is read again on each use, because the property body runs every time it is
        /// accessed.
        /// </summary>
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        /// <summary>
        /// Internal constructor: creation is limited to this assembly.
        /// </summary>
        internal FacilityApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<FacilityInfo>> GetAllByRequest()
        {
            var path = "/Entity/GetAll/Facility";
            // Blocks until the GET finishes and wraps the list in an already completed task, so
            // exceptions escape synchronously instead of faulting the task.
            return Task.FromResult(Http.GetAsync<List<FacilityInfo>>(path).GetAwaiter().GetResult());
        }

        public Task<FacilityInfo> First(List<FieldFilterInfo> filters)
        {
            return this.Api.FirstOrDefault<FacilityInfo>(RepoName, filters:filters);
        }

        public Task<FacilityInfo> Get(string key)
        {
            return Api.Get<FacilityInfo>(RepoName, key);
        }

        public Task<IEnumerable<FacilityInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<FacilityInfo>(RepoName, filters, pageNumber, numberPerPage);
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

        public Task<FacilityInfo> Upsert(FacilityInfo info, bool journalize = true)
        {
            return Api.Upsert(RepoName, info, journalize);
        }
    }
}
