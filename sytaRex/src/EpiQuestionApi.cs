/*
 * Wraps the shared Api object for EpiQuestion records, so every lookup, paged read, query, delete
 * and upsert goes to the same repository name without the caller giving it. The tasks from Api are
 * returned unchanged. GetAllByRequest instead builds a GetAll path and calls the SafeConnector
 * itself.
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
    /// Every call is scoped to the "EpiQuestion" repository name.
    /// </summary>
    public class EpiQuestionApi
    {
        private const string RepoName = "EpiQuestion";
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        /// <summary>
        /// Internal, so only code in the same assembly can create an instance.
        /// </summary>
        internal EpiQuestionApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<EpiQuestionInfo>> GetAllByRequest()
        {
            var path = "/Entity/GetAll/EpiQuestion";
            // The request is waited on here, so the caller's thread blocks until it ends. The
            // Task.FromResult wrapper is therefore already finished, and any exception escapes
            // from this call itself.
            return Task.FromResult(Http.GetAsync<List<EpiQuestionInfo>>(path).GetAwaiter().GetResult());
        }

        public Task<EpiQuestionInfo> First(List<FieldFilterInfo> filters)
        {
            return this.Api.FirstOrDefault<EpiQuestionInfo>(RepoName, filters:filters);
        }

        public Task<EpiQuestionInfo> Get(string key)
        {
            return Api.Get<EpiQuestionInfo>(RepoName, key);
        }

        public Task<IEnumerable<EpiQuestionInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            // With no paging given, the first page of up to 100 records is requested.
            return Api.Get<EpiQuestionInfo>(RepoName, filters, pageNumber, numberPerPage);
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

        public Task<EpiQuestionInfo> Upsert(EpiQuestionInfo info, bool journalize = true)
        {
            return Api.Upsert(RepoName, info, journalize);
        }
    }
}
