/*
 * Forwards reads, queries, deletes and upserts of EpiProgram records to the shared Api object with
 * the repository name fixed, so callers pass only a key, filters or the record. Each wrapper
 * returns the Api task as it is, leaving awaiting and error handling to the caller.
 * GetAllByRequest is the one path that skips Api and calls the SafeConnector directly.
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
    /// Every call is scoped to the "EpiProgram" repository name.
    /// </summary>
    public class EpiProgramApi
    {
        private const string RepoName = "EpiProgram";
        /// <summary>
        /// Both properties read Common on every access and keep no copy, so an instance holds no
        /// state of its own.
        /// </summary>
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        internal EpiProgramApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<EpiProgramInfo>> GetAllByRequest()
        {
            var path = "/Entity/GetAll/EpiProgram";
            // GetResult blocks until the HTTP call finishes, so the task handed back is already
            // complete, and a failure is thrown here, synchronously, rather than carried by the
            // task.
            return Task.FromResult(Http.GetAsync<List<EpiProgramInfo>>(path).GetAwaiter().GetResult());
        }

        public Task<EpiProgramInfo> First(List<FieldFilterInfo> filters)
        {
            return this.Api.FirstOrDefault<EpiProgramInfo>(RepoName, filters:filters);
        }

        public Task<EpiProgramInfo> Get(string key)
        {
            return Api.Get<EpiProgramInfo>(RepoName, key);
        }

        public Task<IEnumerable<EpiProgramInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<EpiProgramInfo>(RepoName, filters, pageNumber, numberPerPage);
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

        public Task<EpiProgramInfo> Upsert(EpiProgramInfo info, bool journalize = true)
        {
            return Api.Upsert(RepoName, info, journalize);
        }
    }
}
