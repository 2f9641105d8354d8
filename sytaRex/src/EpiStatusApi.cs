/*
 * Gives typed access to EpiStatusInfo records by passing each call, together with the RepoName
 * constant, to the shared Common.Api, so callers never supply the repository name. GetAllByRequest
 * is the one exception: it sends a GET on a fixed path through Common.Http.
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
    /// Every call is scoped to the "EpiStatus" repository name.
    /// </summary>
    public class EpiStatusApi
    {
        private const string RepoName = "EpiStatus";
        /// <summary>
        /// The property body runs on every access, so any connector placed in Common later is
        /// picked up on the next call.
        /// </summary>
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        /// <summary>
        /// Internal, so only code in this assembly can create instances.
        /// </summary>
        internal EpiStatusApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<EpiStatusInfo>> GetAllByRequest()
        {
            var path = "/Entity/GetAll/EpiStatus";
            // The GET is waited on synchronously, so the caller's thread blocks and any failure is
            // thrown by this call itself; the task handed back is already completed.
            return Task.FromResult(Http.GetAsync<List<EpiStatusInfo>>(path).GetAwaiter().GetResult());
        }

        public Task<EpiStatusInfo> First(List<FieldFilterInfo> filters)
        {
            return this.Api.FirstOrDefault<EpiStatusInfo>(RepoName, filters:filters);
        }

        public Task<EpiStatusInfo> Get(string key)
        {
            return Api.Get<EpiStatusInfo>(RepoName, key);
        }

        public Task<IEnumerable<EpiStatusInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<EpiStatusInfo>(RepoName, filters, pageNumber, numberPerPage);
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

        public Task<EpiStatusInfo> Upsert(EpiStatusInfo info, bool journalize = true)
        {
            return Api.Upsert(RepoName, info, journalize);
        }
    }
}
