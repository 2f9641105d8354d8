using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Request;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Notifications;
using Newtonsoft.Json.Linq;
using ALDANIX.Business.Admin;

namespace ALDANIX.Business.Interfaces
{
    /// <summary>
    /// Entry point for working with repositories by entity name.
    /// </summary>
    public interface IEntityManager
    {
		/// <summary>
		/// The current user is valid only for this session.
		/// </summary>
		UserInfo CurrentUser { get; } // valid for this session
		string UserLocalTime { get; }
		string UserLocalTimeZone { get; }

		/// <summary>
		/// Make changes to a repo without logging activity, see events, or tracking inserted, changed, removed states; does not alter the record input -- used typically for migration/upgrading
		/// </summary>
        object UpdateDirect(string entityName, object record);

        /// <summary>
        /// Add or update a single record, does not return JSON, when record is not modified the same original
        /// instance will be returned unless the record has a changed key value which returns a new clone of the instance.
        /// </summary>        
        EntityRecord AddOrUpdate(string entityName, object record);

        /// <summary>
        /// Same parameters as AddOrUpdate; the name marks it as skipping the journal.
        /// </summary>
        EntityRecord AddOrUpdateNoJournal(string entityName, object record);


        /// <summary>
        /// Receives the requests, the data and the user, and returns a sequence of objects.
        /// </summary>
        IEnumerable<object> CheckForAfterEvents(List<RepoCommandRequest> requests, IEnumerable<object> data,
                                                        UserInfo user);


        void Delete(string entityName, string key);

        void Dump(string entityName);

        void DumpAll();

        /// <summary>
        /// Returns the 'First' record found that meets the parameters used. Note that it just returns the first record
        ///  loaded so sort does not apply.  Does not return JSON
        /// </summary>        
        EntityRecord First(string entityName, List<FieldFilterInfo> filters);

        EntityRecord Get(string entityName, string key);

        IEnumerable<EntityRecord> GetAll(string entityName);

        JObject GetAsJObject(string entityName, string key);

        JObject GetAsJObject(string entityName, string fieldName, object value);

        /// <summary>
        /// Takes a full key, unlike the overload below, which takes the client name and key
        /// separately.
        /// </summary>
        EntityRecord GetByClientKey(string entityName, string fullKey);

        EntityRecord GetByClientKey(string entityName, string clientName, string limsKey);

        Task<DataResults> GetData(DataRequestFilter dataFilter);

        IEnumerable<EntityInfo> GetEntitiesInfo();
        EntityInfo GetEntityInfo(string entityName);

        object GetEntityItem(string entityName, string fieldName, object value);

        DateTime GetLastUpdateStamp(string entityName);

        /// <summary>
        /// Returns a JObject even when no record exists yet for this client key.
        /// </summary>
        JObject GetOrNewByClientKey(string entityName, string clientName, string limsKey);

        Dictionary<string, object> GetParameters(string whereClause, UserInfo user);

        List<object> GetParameterValues(string whereClause, UserInfo user);

        List<NotificationEventInfo> GetRepoEvents();

        Type GetRepoRecordType(string entityName);

        IRepository GetRepository(string entityName);

        RepositoryListing GetRepoTypes();              

        EntityRecord GetUpdated(string entityName, string key);

	    /// <summary>
	    /// currentKey is passed alongside the value so the record being edited can be told apart
	    /// from others.
	    /// </summary>
	    bool IsUniqueValue(string entityName, string fieldName, object value, string currentKey, List<object> filter);

        /// <summary>
        /// Returns one JSON string with individual entities:[{},{}]  Added 11/8/15 to filter by whereClause.
        /// </summary>
        Task<IEnumerable<object>> Lookup(DataRequest.DataRequest request, List<FieldFilterInfo> extraFilters=null);

        /// <summary>
        /// Returns one JSON string with individual entities:[{},{}]
        /// </summary>
        IEnumerable<object> Lookup(string entityName, List<FieldFilterInfo> filters);

        /// <summary>
        /// extraFilters defaults to null, matching the Lookup overload above.
        /// </summary>
        Task<int> LookupCount(DataRequest.DataRequest request, List<FieldFilterInfo> extraFilters = null);

        /// <summary>
        /// Returns a count of a filtered entity list
        /// </summary>        
        int LookupCount(string entityName, List<FieldFilterInfo> filters);

        Task<DataResults> Query(DataRequestFilter dataFilter);

        /// <summary>
        /// Parameters are passed as an untyped list, so their order and types must match the method
        /// named.
        /// </summary>
        object RunMethod(string entityName, string methodName, List<object> parameters);

        void StartRepositories();

        string SyncFromClient(SyncRecord info);

        /// <summary>
        /// Async counterpart of SyncFromClient above.
        /// </summary>
        Task<string> SyncFromClientAsync(SyncRecord info);

        /// <summary>
        /// Add or update a single record then get both Before and After updating events
        /// </summary>        
        EntityRecord Testing(string entityName, object record);

        void UpsertClientKey(EntityItemKeyInfo keyInfo);
    }
}
