/*
 * Passes LocationInfo operations on the Location repository straight to the shared Common.Api,
 * supplying RepoName. Callers therefore only pass keys, filters, paging values or the record. The
 * obsolete GetAllByRequest instead sends a GET on a fixed path through Common.Http.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity.Environmental;
using ALDANIX.Business.Responses;

namespace sytaRex
{
    /// <summary>
    /// Every call is scoped to the "Location" repository name.
    /// </summary>
    public class LocationApi
    {
        private const string RepoName = "Location";
        /// <summary>
        /// Resolved on each access, so these never keep an earlier reference taken from Common.
        /// </summary>
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        /// <summary>
        /// Internal, so only this assembly can construct it.
        /// </summary>
        internal LocationApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<LocationInfo>> GetAllByRequest()
        {
            var path = "/Entity/GetAll/Location";
            // Blocks on the GET before returning, so errors surface as exceptions from this call
            // and the returned task is already done.
            return Task.FromResult(Http.GetAsync<List<LocationInfo>>(path).GetAwaiter().GetResult());
        }

        public Task<LocationInfo> First(List<FieldFilterInfo> filters)
        {
            return this.Api.FirstOrDefault<LocationInfo>(RepoName, filters:filters);
        }

        public Task<LocationInfo> Get(string key)
        {
            return Api.Get<LocationInfo>(RepoName, key);
        }

        public Task<IEnumerable<LocationInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<LocationInfo>(RepoName, filters, pageNumber, numberPerPage);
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

        public Task<LocationInfo> Upsert(LocationInfo info, bool journalize = true)
        {
            return Api.Upsert(RepoName, info, journalize);
        }
    }
}
