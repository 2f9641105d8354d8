/*
 * Exposes NotificationInfo records of the Notification repository through one-line wrappers. Each
 * wrapper hands RepoName and the caller's arguments to the shared Common.Api and returns its task.
 * GetAllByRequest differs: it sends a GET on a fixed path through Common.Http and waits for the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Notifications;
using ALDANIX.Business.Responses;

namespace sytaRex
{
    /// <summary>
    /// Every call is scoped to the "Notification" repository name.
    /// </summary>
    public class NotificationApi
    {
        private const string RepoName = "Notification";
        /// <summary>
        /// Read through Common on each use rather than stored, so a later change to Common applies
        /// at once.
        /// </summary>
        private SafeConnector Http => Common.Http;
        private Api Api => Common.Api;

        /// <summary>
        /// Internal constructor; instances are created inside this assembly only.
        /// </summary>
        internal NotificationApi() { }

        [Obsolete("This is just for Integration Testing...")]
        public Task<List<NotificationInfo>> GetAllByRequest()
        {
            var path = "/Entity/GetAll/Notification";
            // Synchronous wait: the calling thread is held until the response arrives, and a
            // failure is thrown here instead of faulting the returned task.
            return Task.FromResult(Http.GetAsync<List<NotificationInfo>>(path).GetAwaiter().GetResult());
        }

        public Task<NotificationInfo> First(List<FieldFilterInfo> filters)
        {
            return this.Api.FirstOrDefault<NotificationInfo>(RepoName, filters:filters);
        }

        public Task<NotificationInfo> Get(string key)
        {
            return Api.Get<NotificationInfo>(RepoName, key);
        }

        public Task<IEnumerable<NotificationInfo>> Get(List<FieldFilterInfo> filters, int pageNumber = 1, int numberPerPage = 100)
        {
            return Api.Get<NotificationInfo>(RepoName, filters, pageNumber, numberPerPage);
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

        public Task<NotificationInfo> Upsert(NotificationInfo info, bool journalize = true)
        {
            return Api.Upsert(RepoName, info, journalize);
        }
    }
}
