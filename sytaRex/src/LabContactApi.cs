/*
 * Routes LabContactInfo lookups, paged reads, queries, deletes and upserts to the shared
 * Common.Api under the fixed RepoName, adding no logic of its own. GetAllByRequest is the one
 * method that sends its own GET, through Common.Http, and waits for it.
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
    /// Every call is scoped to the "LabContact" repository name.
    /// </summary>
    public class LabContactApi
    {
        private const string RepoName = "LabContact";
        /// <summary>
        /// Common is consulted on each access rather than captured once at construction.
        /// </summary>
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        /// <summary>
        /// Internal: code outside this assembly cannot create one.
        /// </summary>
        internal LabContactApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<LabContactInfo>> GetAllByRequest()
        {
            var path = "/Entity/GetAll/LabContact";
            // Waiting on GetAsync here blocks the caller and surfaces errors as a direct
            // exception; the wrapping task is already complete on return.
            return Task.FromResult(Http.GetAsync<List<LabContactInfo>>(path).GetAwaiter().GetResult());
        }

        public Task<LabContactInfo> First(List<FieldFilterInfo> filters)
        {
            return this.Api.FirstOrDefault<LabContactInfo>(RepoName, filters:filters);
        }

        public Task<LabContactInfo> Get(string key)
        {
            return Api.Get<LabContactInfo>(RepoName, key);
        }

        public Task<IEnumerable<LabContactInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<LabContactInfo>(RepoName, filters, pageNumber, numberPerPage);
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

        public Task<LabContactInfo> Upsert(LabContactInfo info, bool journalize = true)
        {
            return Api.Upsert(RepoName, info, journalize);
        }
    }
}
