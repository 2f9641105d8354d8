/*
 * Provides typed access to NotificationPreferenceInfo records. It passes RepoName plus the
 * caller's keys, filters, paging values or record to the shared Common.Api and returns that task
 * unchanged. Only GetAllByRequest talks to Common.Http directly, blocking on a GET of a fixed
 * GetAll path.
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
    /// Every call is scoped to the "NotificationPreference" repository name.
    /// </summary>
    public class NotificationPreferenceApi
    {
        private const string RepoName = "NotificationPreference";
        /// <summary>
        /// Both properties fetch from Common on every access, so they track whatever Common holds
        /// at call time.
        /// </summary>
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        /// <summary>
        /// Internal, limiting construction to this assembly.
        /// </summary>
        internal NotificationPreferenceApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<NotificationPreferenceInfo>> GetAllByRequest()
        {
            var path = "/Entity/GetAll/NotificationPreference";
            // The GET completes before this returns: the caller blocks, errors propagate as direct
            // exceptions, and Task.FromResult only wraps the finished list.
            return Task.FromResult(Http.GetAsync<List<NotificationPreferenceInfo>>(path).GetAwaiter().GetResult());
        }

        public Task<NotificationPreferenceInfo> First(List<FieldFilterInfo> filters)
        {
            return this.Api.FirstOrDefault<NotificationPreferenceInfo>(RepoName, filters:filters);
        }

        public Task<NotificationPreferenceInfo> Get(string key)
        {
            return Api.Get<NotificationPreferenceInfo>(RepoName, key);
        }

        public Task<IEnumerable<NotificationPreferenceInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<NotificationPreferenceInfo>(RepoName, filters, pageNumber, numberPerPage);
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

        /// <summary>
        /// journalize is forwarded as given and is true when omitted.
        /// </summary>
        public Task<NotificationPreferenceInfo> Upsert(NotificationPreferenceInfo info, bool journalize = true)
        {
            return Api.Upsert(RepoName, info, journalize);
        }
    }
}
