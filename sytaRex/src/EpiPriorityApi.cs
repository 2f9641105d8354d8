/*
 * Ties the EpiPriority repository name to the generic helpers on Api, so each method passes its
 * arguments straight through and reaches the server through the shared Api and connector in
 * Common. The object is created by Api.StartUp, and none of its calls can work before a logged-in
 * Api has filled Common.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Responses;

namespace sytaRex
{
    public class EpiPriorityApi
    {
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;
        const string RepoName = "EpiPriority";
        internal EpiPriorityApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<EpiPriorityInfo>> GetAllByRequest()
        {
            string url = $"/Entity/GetAll/EpiPriority";
            // Waits synchronously on the GetAll route, then wraps the result in a completed task,
            // so callers get a Task that is already finished.
            return Task.FromResult(Http.GetAsync<List<EpiPriorityInfo>>(url).GetAwaiter().GetResult());
        }


        public Task<EpiPriorityInfo> First(List<FieldFilterInfo> filters)
        {
            return Api.FirstOrDefault<EpiPriorityInfo>(RepoName, filters);
        }

        public Task<EpiPriorityInfo> Get(string key)
        {
            return Api.Get<EpiPriorityInfo>(RepoName, key);
        }

        /// <summary>
        /// Paged read through Api's generic Get; pages start at 1, and no matches gives an empty
        /// sequence, not null.
        /// </summary>
        public Task<IEnumerable<EpiPriorityInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<EpiPriorityInfo>(RepoName, filters, pageNumber, numberPerPage);
        }

        /// <summary>
        /// Binds to Api's two-argument Query, so only the first 100 rows are returned.
        /// </summary>
        public Task<DataResults> Query(List<FieldFilterInfo> filters)
        {
            return Api.Query(RepoName, filters);
        }


        public Task<long> Delete(List<FieldFilterInfo> filters)
        {
            return this.Api.Delete(RepoName, filters);
        }

        public Task Delete(string key)
        {
            return this.Api.Delete(RepoName, key);
        }

        public Task<EpiPriorityInfo> Upsert(EpiPriorityInfo info, bool journalize = true)
        {
            // Goes through Api's object Upsert, so the record is sent inside the envelope, with
            // journalize sent as "True" or "False".
            return this.Api.Upsert<EpiPriorityInfo>(RepoName, info, journalize);
        }

    }
}
