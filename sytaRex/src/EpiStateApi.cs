/*
 * Gives EpiState records a thin API over the shared Api object, adding the fixed repository name
 * to each call and returning Api's task untouched. The two Delete overloads remove either by
 * filters or by a single key. GetAllByRequest bypasses Api and fetches the GetAll path through the
 * SafeConnector, blocking while it does.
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
    /// Every call is scoped to the "EpiState" repository name.
    /// </summary>
    public class EpiStateApi
    {
        private const string RepoName = "EpiState";
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        internal EpiStateApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<EpiStateInfo>> GetAllByRequest()
        {
            var path = "/Entity/GetAll/EpiState";
            // Blocking on GetResult means the returned task is always complete, and errors are
            // thrown to the caller directly instead of faulting the task.
            return Task.FromResult(Http.GetAsync<List<EpiStateInfo>>(path).GetAwaiter().GetResult());
        }

        public Task<EpiStateInfo> First(List<FieldFilterInfo> filters)
        {
            return this.Api.FirstOrDefault<EpiStateInfo>(RepoName, filters:filters);
        }

        public Task<EpiStateInfo> Get(string key)
        {
            return Api.Get<EpiStateInfo>(RepoName, key);
        }

        public Task<IEnumerable<EpiStateInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<EpiStateInfo>(RepoName, filters, pageNumber, numberPerPage);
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

        public Task<EpiStateInfo> Upsert(EpiStateInfo info, bool journalize = true)
        {
            return Api.Upsert(RepoName, info, journalize);
        }
    }
}
