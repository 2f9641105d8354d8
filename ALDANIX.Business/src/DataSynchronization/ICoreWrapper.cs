/*
 * Declares the contract a synchronization component relies on for the core store: a readiness
 * check, logging, reading entity items as JSON by key or lims key, linking the two keys, removing
 * or saving items, and saving a report to a file path.
 */
using ALDANIX.Business.Admin;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ALDANIX.Business.DataSynchronization
{
    public interface ICoreWrapper
    {
        RepositoryListing RepoTypes { get; set; }
        bool CoreIsReady();
        void LogEvent(string message);
        void LogError(string message);
        JObject GetEntityItem(string entityName, string key);
        JObject GetEntityItemByLimsKey(string entityName, string limsKey);
        /// <summary>
        /// The bool result lets callers tell whether the lims key link succeeded.
        /// </summary>
        bool UpdateItemLimsKey(string entityName, string coreKey, string limsKey);
        /// <summary>
        /// The caller picks the element type T, and the where clause is passed as a plain string.
        /// </summary>
        List<T> GetEntityData<T>(string entityName, string whereClause);
        void ReportErrorWithEntityItem(string entityName, string key, string errorMessage);
        bool MoveTestOrderToErrorsList(string key);
        bool RemoveEntityItem(string entityName, string key);
        JObject AddOrUpdateEntityItem(string entityName, object item);
        bool GetReport(string key, string filePath);
    }
}
