using System;
using System.Collections.Generic;
using ALDANIX.Business.Admin;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using Newtonsoft.Json.Linq;

namespace ALDANIX.Business.Journals
{
    /// <summary>
    /// Disposable, so callers should dispose it when finished.
    /// </summary>
    public interface ISynchronizer : IDisposable
    {
        /// <summary>
        /// Setup takes the key name, the sync settings and the core connection.
        /// </summary>
        void Setup(string yourKeyName, SyncSettings settings, ICoreConnection aldanix);

        List<SyncIndex> GetNextSyncRecords();

        MessageResponse IsOnline { get; }

        /// <summary>
        /// Takes the client sync key of the record being processed.
        /// </summary>
        void ProcessingSyncRecord(string clientSyncKey);

        /// <summary>
        /// Takes the client sync key of the record to archive.
        /// </summary>
        void ArchieveSyncRecord(string clientSyncKey);

        MessageResponse AddNewItem(string aldanixEntityName, string itemJson);

        /// <summary>
        /// Items are identified by uniqueId and sent as JSON text.
        /// </summary>
        MessageResponse UpdateItem(string aldanixEntityName, string uniqueId, string itemJson);

        MessageResponse DeleteItem(string aldanixEntityName, string uniqueId);

        object GetALDANIXEntityItemForJournal(SyncIndex journal);

        void CleanUpArchives();

        /// <summary>
        /// Loads the entire contents of a repository (file by file) from the core.
        /// </summary>
        /// <param name="entityName">The name of the entity (also known as repository) to update from the core.</param>
        void SynchronizeAllData(string entityName);

        string SupportEmailAddress { get; }

        /// <summary>
        /// Loads a subset of the data (file by file) from the core where the file has at least one field that has the value specified.
        /// </summary>
        /// <param name="entityName">The name of the entity (also known as repository) to update from the core.</param>
        /// <param name="fieldName">The field that will have the value checked against in the where clause.</param>
        /// <param name="value">The value that the match field will have.</param>
        void SynchronizeQueriedData(string entityName, string fieldName, string value);

        /// <summary>
        /// Runs the method described by the runner info.
        /// </summary>
        void RunMethod(RunnerInfo runner);
    }
}
