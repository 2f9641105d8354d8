/*
 * Forwards reads, queries, deletes and upserts of InsuranceProviderInfo records to the shared
 * Common.Api, adding RepoName to each of those calls. The caller therefore only gives filters,
 * keys or the record. The obsolete GetAllByRequest bypasses Api and calls Common.Http with a fixed
 * path.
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
    /// Every call is scoped to the "InsuranceProvider" repository name.
    /// </summary>
    public class InsuranceProviderApi
    {
        private const string RepoName = "InsuranceProvider";
        /// <summary>
        /// Both accessors read Common at each use, so they reflect its current Http and Api values.
        /// </summary>
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        /// <summary>
        /// Only this assembly can construct it.
        /// </summary>
        internal InsuranceProviderApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<InsuranceProviderInfo>> GetAllByRequest()
        {
            var path = "/Entity/GetAll/InsuranceProvider";
            // GetAwaiter().GetResult() waits here on the caller's thread and rethrows any error
            // directly; Task.FromResult then only keeps the asynchronous signature.
            return Task.FromResult(Http.GetAsync<List<InsuranceProviderInfo>>(path).GetAwaiter().GetResult());
        }

        public Task<InsuranceProviderInfo> First(List<FieldFilterInfo> filters)
        {
            return this.Api.FirstOrDefault<InsuranceProviderInfo>(RepoName, filters:filters);
        }

        public Task<InsuranceProviderInfo> Get(string key)
        {
            return Api.Get<InsuranceProviderInfo>(RepoName, key);
        }

        public Task<IEnumerable<InsuranceProviderInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<InsuranceProviderInfo>(RepoName, filters, pageNumber, numberPerPage);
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

        public Task<InsuranceProviderInfo> Upsert(InsuranceProviderInfo info, bool journalize = true)
        {
            return Api.Upsert(RepoName, info, journalize);
        }
    }
}
