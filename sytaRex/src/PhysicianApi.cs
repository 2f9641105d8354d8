/*
 * Provides physician records by forwarding each request to the Api held in Common under the
 * repository name "Physician". Each method passes its arguments unchanged. GetAllByRequest takes a
 * different route: it requests a fixed relative path through the shared SafeConnector and blocks
 * until that request completes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Responses;

namespace sytaRex
{
	public class PhysicianApi
    {
        private const string RepoName = "Physician";
        /// <summary>
        /// Expression-bodied, so it is resolved anew on each use, and a connector that Common
        /// replaces is picked up immediately.
        /// </summary>
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;
        
        internal PhysicianApi() { }
        
		[Obsolete("This is just for Integration Testing...")]
        public Task<List<PhysicianInfo>> GetAllByRequest()
        {
	        var path = "/Entity/GetAll/Physician";
	        // Awaiting this task never yields, because the request has already finished by the
	        // time the task is returned.
	        return Task.FromResult(Http.GetAsync<List<PhysicianInfo>>(path).GetAwaiter().GetResult());
        }
        
        public Task<PhysicianInfo> First(List<FieldFilterInfo> filters)
        {
	        return this.Api.FirstOrDefault<PhysicianInfo>(RepoName, filters:filters);
        }

        public Task<PhysicianInfo> Get(string key)
        {
	        return Api.Get<PhysicianInfo>(RepoName, key);
        }	        
        
        /// <summary>
        /// With the defaults, this asks the Api for page 1 with up to 100 physicians per page.
        /// </summary>
        public Task<IEnumerable<PhysicianInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
	        return Api.Get<PhysicianInfo>(RepoName, filters, pageNumber, numberPerPage);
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
        
        /// <summary>
        /// Sends info and the journalize flag to the Api, which returns the record as a task.
        /// </summary>
        public Task<PhysicianInfo> Upsert(PhysicianInfo info, bool journalize = true)
        {
	        return Api.Upsert(RepoName, info, journalize);
        }
    }
}
