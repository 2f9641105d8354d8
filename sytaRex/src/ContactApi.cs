/*
 * Ties the Contact repository name to the generic helpers on Api, so each method passes its
 * arguments straight through to the shared Api and connector in Common. The section object is
 * created by Api.StartUp, and its methods cannot work until a logged-in Api has filled Common.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Responses;

namespace sytaRex
{
    public class ContactApi
    {
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;
        const string RepoName = "Contact";

        internal ContactApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<ContactInfo>> GetAllByRequest()
        {
            string url = $"/Entity/GetAll/Contact";
            // Waits synchronously for the request, then wraps the result in an already completed
            // task so callers still receive a Task.
            return Task.FromResult(Http.GetAsync<List<ContactInfo>>(url).GetAwaiter().GetResult());
        }


        public Task<ContactInfo> First(List<FieldFilterInfo> filters)
        {
            return Api.FirstOrDefault<ContactInfo>(RepoName, filters);
        }

        public Task<ContactInfo> Get(string key)
        {
            return Api.Get<ContactInfo>(RepoName, key);
        }

        /// <summary>
        /// Gives an empty sequence, not null, when no rows come back.
        /// </summary>
        public Task<IEnumerable<ContactInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<ContactInfo>(RepoName, filters, pageNumber, numberPerPage);
        }

        /// <summary>
        /// Binds to Api's two-argument Query, so only the first page of 100 rows is returned.
        /// </summary>
        public Task<DataResults> Query(List<FieldFilterInfo> filters)
        {
            return Api.Query(RepoName, filters);
        }


        public Task<long> Delete(List<FieldFilterInfo> filters)
        {
            return this.Api.Delete(RepoName, filters);
        }

        public Task Delete(string key)
        {
            return this.Api.Delete(RepoName, key);
        }

        public Task<ContactInfo> Upsert(ContactInfo info, bool journalize = true)
        {
            return this.Api.Upsert<ContactInfo>(RepoName, info, journalize);
        }

    }
}
