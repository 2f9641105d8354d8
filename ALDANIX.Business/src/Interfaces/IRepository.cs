using System;
using System.Collections.Generic;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Notifications;
using ALDANIX.Business.Request;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Entity;
using System.Threading.Tasks;

namespace ALDANIX.Business.Interfaces
{
    /// <summary>
    /// Repository for a single entity, selected by name through Setup.
    /// </summary>
    public interface IRepository
    {
        /// <summary>
        /// Made public for system repository -- i.e maintenance/migration.  For regular code call the EntityManager's UpdateDirect instead.
        /// </summary>
        void UpdateDirect(object item);

		void Startup();

        /// <summary>
        /// The entity name passed here selects which repository this instance serves.
        /// </summary>
        void Setup(string entityName, IServiceProvider services);

        /// <summary>
        /// Left as object because the client requests are dynamic
        /// </summary>
        string SyncFromClient(SyncRecord info);

        /// <summary>
        /// Returns all available records in a fetch and not paged if paging was set in the query, for large 
        /// set multi queries it may be more efficient to loop several smaller paged queries
        /// </summary>
		IEnumerable<EntityRecord> GetAll();

        /// <summary>
        /// Both flags have setters, so callers can change them as well as read them.
        /// </summary>
        bool IsReady { get; set; }
        bool HasStarted { get; set; }

        EntityRecord Find(string key);

        /// <summary>
        /// From sync interface with connection to server
        /// </summary>
        object Remove(string key);

        /// <summary>
        /// Takes the client name and key separately; the overload below takes one full key.
        /// </summary>
        EntityRecord FindByClientKey(string clientName, string key);

        EntityRecord FindByClientKey(string fullLimsKey);

        /// <summary>
        /// Returns object rather than EntityRecord.
        /// </summary>
        object AddOrUpdate(UpsertRequest request);

        void Dump();

        /// <summary>
        /// Takes and returns untyped objects.
        /// </summary>
        object FindRecord(object item);

        object GetUpdated(string key);

        Type GetRecordType();

        IEnumerable<EntityRecord> Lookup(List<FieldFilterInfo> filters);

        int LookupCount(List<FieldFilterInfo> filters);

        /// <summary>
        /// Returns every record whose named field equals the value; FetchFirst below returns only
        /// one.
        /// </summary>
        IEnumerable<EntityRecord> Fetch(string fieldName, object value);

        object FetchFirst(string fieldName, object value);

        DataResults Get(DataRequest.DataRequest request, DataRequestFilter filter);

        /// <summary>
        /// Get table of events handled by the repository
        /// </summary>
        IEnumerable<NotificationEventInfo> GetEvents();

        object GetNewRecord();

        /// <summary>
        /// Method is to refresh only a handful of files when having problems loading files (very rare occurance)
        /// </summary>
        Task RefreshDatabase(DateTime startCreationDate);

        /// <summary>
        /// Method is to rebuild the whole database locally
        /// </summary>
        Task RebuildDatabase();

        /// <summary>
        /// The bool result reports the outcome of disconnecting.
        /// </summary>
        Task<bool> DisconnectDatabase();
    }
}
