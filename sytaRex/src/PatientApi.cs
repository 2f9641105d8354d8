/*
 * Exposes patient records by passing the repository name "Patient" to the shared Api on every Api
 * call. Each of those methods passes its arguments on and returns the Api's task as it is.
 * GetAllByRequest instead calls the shared SafeConnector on a fixed path and waits for the reply
 * before it returns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Responses;

namespace sytaRex
{
	public class PatientApi
    {
        private const string RepoName = "Patient";
        /// <summary>
        /// Read from Common on each access, so calls use whatever connector and Api Common holds at
        /// call time rather than ones captured when this object was built.
        /// </summary>
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;
        
        /// <summary>
        /// Internal, so only code in this assembly can create instances.
        /// </summary>
        internal PatientApi() { }
        
		[Obsolete("This is just for Integration Testing...")]
        public Task<List<PatientInfo>> GetAllByRequest()
        {
	        var path = "/Entity/GetAll/Patient";
	        // Blocks until the request finishes and wraps the result in a task that is already
	        // complete, so a non-success status is thrown by this method itself.
	        return Task.FromResult(Http.GetAsync<List<PatientInfo>>(path).GetAwaiter().GetResult());
        }
        
        public Task<PatientInfo> First(List<FieldFilterInfo> filters)
        {
	        return this.Api.FirstOrDefault<PatientInfo>(RepoName, filters:filters);
        }

        public Task<PatientInfo> Get(string key)
        {
	        return Api.Get<PatientInfo>(RepoName, key);
        }	        
        
        public Task<IEnumerable<PatientInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
	        return Api.Get<PatientInfo>(RepoName, filters, pageNumber, numberPerPage);
        }
        
        /// <summary>
        /// Provides the list of filters and will return the results as if they are single join table.
        /// </summary>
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
        
        public Task<PatientInfo> Upsert(PatientInfo info, bool journalize = true)
        {
	        return Api.Upsert(RepoName, info, journalize);
        }
    }
}
