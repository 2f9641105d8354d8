/*
 * Thin typed facade over the shared Common.Api for JobInfo records: each Api call receives the
 * RepoName constant first, and its task is returned as is. GetAllByRequest alone goes through
 * Common.Http, blocking on a GET of a fixed path.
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
    /// Every call is scoped to the "Job" repository name.
    /// </summary>
    public class JobApi
    {
        private const string RepoName = "Job";
        /// <summary>
        /// Evaluated on each access, so these follow whatever Common currently holds.
        /// </summary>
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        /// <summary>
        /// Internal, so instances come only from inside this assembly.
        /// </summary>
        internal JobApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<JobInfo>> GetAllByRequest()
        {
            var path = "/Entity/GetAll/Job";
            // The synchronous wait means the call blocks and throws directly on failure; when it
            // does return, the task is already complete.
            return Task.FromResult(Http.GetAsync<List<JobInfo>>(path).GetAwaiter().GetResult());
        }

        public Task<JobInfo> First(List<FieldFilterInfo> filters)
        {
            return this.Api.FirstOrDefault<JobInfo>(RepoName, filters:filters);
        }

        public Task<JobInfo> Get(string key)
        {
            return Api.Get<JobInfo>(RepoName, key);
        }

        public Task<IEnumerable<JobInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<JobInfo>(RepoName, filters, pageNumber, numberPerPage);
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

        public Task<JobInfo> Upsert(JobInfo info, bool journalize = true)
        {
            return Api.Upsert(RepoName, info, journalize);
        }
    }
}
