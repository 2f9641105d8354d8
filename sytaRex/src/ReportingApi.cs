/*
 * Forwards report operations to the Api in Common, naming the repository "Report" in each Api
 * call. Lookups, paged reads, queries, deletes and upserts all pass their arguments to the Api as
 * given. GetAllByRequest skips the Api and fetches a fixed path over HTTP, blocking the calling
 * thread until it gets the result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Responses;

namespace sytaRex
{
	public class ReportingApi
    {
        /// <summary>
        /// The repository name is "Report" and the fixed path below ends in Report, not the class
        /// name.
        /// </summary>
        private const string RepoName = "Report";
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;
        
        internal ReportingApi() { }
        
		[Obsolete("This is just for Integration Testing...")]
        public Task<List<ReportInfo>> GetAllByRequest()
        {
	        var path = "/Entity/GetAll/Report";
	        // SafeConnector reads the response body into a List of ReportInfo only after a success
	        // status; on any other status it throws instead.
	        return Task.FromResult(Http.GetAsync<List<ReportInfo>>(path).GetAwaiter().GetResult());
        }
        
        /// <summary>
        /// Resolves to whatever the Api's FirstOrDefault produces for these filters.
        /// </summary>
        public Task<ReportInfo> First(List<FieldFilterInfo> filters)
        {
	        return this.Api.FirstOrDefault<ReportInfo>(RepoName, filters:filters);
        }

        public Task<ReportInfo> Get(string key)
        {
	        return Api.Get<ReportInfo>(RepoName, key);
        }	        
        
        public Task<IEnumerable<ReportInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
	        return Api.Get<ReportInfo>(RepoName, filters, pageNumber, numberPerPage);
        }
        
        /// <summary>
        /// Provides the list of filters and will return the results as if they are single join table.
        /// </summary>
        public Task<DataResults> Query(List<FieldFilterInfo> filters)
        {
	        return Api.Query(RepoName, filters);
        }
        
        /// <summary>
        /// The filter overload yields a long from the Api; the key overload yields no value.
        /// </summary>
        public Task<long> Delete(List<FieldFilterInfo> filters)
        {
	        return Api.Delete(RepoName, filters);
        }
        public Task Delete(string key)
        {
	        return Api.Delete(RepoName, key);
        }
        
        public Task<ReportInfo> Upsert(ReportInfo info, bool journalize = true)
        {
	        return Api.Upsert(RepoName, info, journalize);
        }
    }
}
