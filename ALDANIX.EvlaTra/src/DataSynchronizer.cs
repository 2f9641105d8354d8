/*
 * Adapts the LIMS side to the sync engine's ISynchronizer contract. Setup must run first, because
 * it stores the key name, sync settings and core connection in Globals, which the other members
 * read. GetNextSyncRecords turns pending rows of the LIMS ALDANIX_SYNC table into SyncIndex
 * journals. ProcessingSyncRecord and ArchieveSyncRecord set a row's status to PULLED and SYNCED,
 * and CleanUpArchives deletes rows in those states. Entity requests go to the translator chosen by
 * Common.GetEntityTranslator, while SynchronizeAllData and FixIds push LIMS data into the core
 * connection.
 */
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Entity;
using FileCacheUtility = ALDANIX.Business.FileCache;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using ALDANIX.EvlaTra.Entities;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;

namespace ALDANIX.EvlaTra
{
    /// <summary>
    /// This is the connector used by syncronization engine to retrieve or affect data used in processing threads.
    /// </summary>
    public class DataSynchronizer : ISynchronizer, IDisposable
    {
        /// <summary>
        /// These values are read from Globals on each access, so whatever Setup stored is seen by
        /// every instance.
        /// </summary>
        AppSettings Settings { get { return Globals.Settings; } }
        ICoreConnection Core { get { return Globals.Core; } }
        SyncSettings SyncSettings { get { return Globals.SyncSettings; } }

        string KeyName { get { return Globals.KeyName; } }

        /// <summary>
        /// Called when system is first started.
        /// </summary>
        public void Setup(string yourKeyName, SyncSettings settings, ICoreConnection aldanix)
        {
            Globals.KeyName = yourKeyName;
            Globals.SyncSettings = settings;
            Globals.Core = aldanix;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Method for testing connection to the LIMS instance
        /// </summary>
        public MessageResponse IsOnline
        {
            // Any exception that reaches this point is also returned as a failed response with the
            // exception text.
            get
            {
                try
                {
                    return DataAccess.IsOnline();
                }
                catch (Exception ex)
                {
                    return new MessageResponse { Result = false, Message = ex.ToString() };
                }
            }
        }

        public string SupportEmailAddress { get { return Settings.SupportEmailAddress; } }

        /// <summary>
        /// An entity name with no translator returns a success response without doing anything.
        /// </summary>
        public MessageResponse AddNewItem(string aldanixEntityName, string itemJson)
        {
            var entity = Common.GetEntityTranslator(aldanixEntityName);
            if (entity == null)
            {
                return new MessageResponse { Result = true };
            }

            return entity.AddNewItem(itemJson);
        }

        /// <summary>
        /// An unknown entity name returns success without doing anything, as in AddNewItem.
        /// </summary>
        public MessageResponse UpdateItem(string aldanixEntityName, string origrec, string itemJson)
        {
            var entity = Common.GetEntityTranslator(aldanixEntityName);
            if (entity == null)
            {
                return new MessageResponse { Result = true };
            }

            return entity.UpdateItem(origrec, itemJson);
        }

        /// <summary>
        /// The connector should never delete any records in the client instance.
        /// </summary>
        public MessageResponse DeleteItem(string aldanixEntityName, string origrec)
        {
            return new MessageResponse { Result = true };
        }

        /// <summary>
        /// When a sync record is picked from DB, it's status is changed to PULLED.
        /// </summary>
        public void ProcessingSyncRecord(string clientSyncKey)
        {
            DataAccess.ChangeSyncRecordStatus(clientSyncKey, "PULLED");
        }

        /// <summary>
        /// When a sync record is handled, this method will be called to change status to SYNCED and archieve the sync record of this process.
        /// </summary>
        public void ArchieveSyncRecord(string clientSyncKey)
        {
            DataAccess.ChangeSyncRecordStatus(clientSyncKey, "SYNCED");
        }


        /// <summary>
        /// Returns null for names with no translator. Otherwise the translator builds the model
        /// from the LIMS key stored under KeyName in the journal.
        /// </summary>
        public object GetALDANIXEntityItemForJournal(SyncIndex journal)
        {
            var entity = Common.GetEntityTranslator(journal.ALDANIXEntityName);
            if (entity == null)
            {
                return null;
            }

            return entity.GetALDANIXModel(journal.GetKey(KeyName));
        }

        /// <summary>
        /// Other tables are drained first: CENTRALRECEIVING and RES_ATTACHMENTS rows are read only
        /// when no other pending rows exist, at most 500 per call. Rows from tables with no mapped
        /// entity are set to UNKNOWN and skipped, so they are not returned again as Pending. Each
        /// journal keeps the row's ORIGREC as ClientSyncId, stores RECORD_ID under KeyName, takes
        /// only the first mapped entity and gets priority 900. STAMP is converted to UTC, with an
        /// unspecified kind treated as local time.
        /// </summary>
        public List<SyncIndex> GetNextSyncRecords()
        {
            var response = new List<SyncIndex>();

            // Get 500 records at a time
            var dataTable = DataAccess.GetSyncRecords(false);

            if (dataTable.Rows.Count < 1)
            {
                dataTable = DataAccess.GetSyncRecords(true);
            }

            if (dataTable.Rows.Count < 1)
            {
                return response;
            }

            foreach (DataRow dr in dataTable.Rows)
            {
                var tableName = dr["Table_Name"].ToString().Trim();
                var recordId = dr["RECORD_ID"].ToString().Trim();
                var crudAction = dr["ACTION"].ToString().Trim();
                var stamp = Convert.ToDateTime(dr["STAMP"]).ToUniversalTime();
                var origrec = Convert.ToString(dr["ORIGREC"]).Trim();

                var entityListForJournal = Common.GetConnectedEntitiesToTable(tableName);

                if (entityListForJournal.Count < 1)
                {
                    // no sync configured on the client side for this change - mark the ALDANIX_SYNC record as unknown.
                    DataAccess.ChangeSyncRecordStatus(origrec, "UNKNOWN");
                    continue;
                }


                var journal = new SyncIndex();
                journal.ClientSyncId = origrec;
                journal.CrudAction = crudAction;
                journal.SetKey(KeyName, recordId); 
                journal.ALDANIXEntityName = entityListForJournal[0];
                journal.Priority = 900;
                journal.Stamp = stamp;

                response.Add(journal);
            }

            return response;

        }

        public void CleanUpArchives()
        {
            DataAccess.CleanSyncTable();
        }

        /// <summary>
        /// entityName must be one that GetEntityTranslator knows. Each record from the translator
        /// is sent to the core connection. A record that fails is written as JSON to the Logs
        /// folder beside the entry assembly, in a file named from the entity and the record text
        /// with "&lt;" and "&gt;" removed and "|" replaced by "-". The loop then continues.
        /// </summary>
        public void SynchronizeAllData(string entityName)
        {

            var issuesFolder = string.Format("{0}\\Logs", AppPath());

            var entity = Common.GetEntityTranslator(entityName);
            entity.GetEachRecord((obj) =>
            {
                try
                {
                    Core.AddOrUpdateEntityItem(entityName, obj);
                }
                catch (Exception)
                {
                    FileCacheUtility.DumpToFile(string.Format("{0}\\{1} -- {2}.json", issuesFolder,  entityName, obj.ToString().Replace("<","").Replace(">","").Replace("|","-")), obj); 
                }
                
            });
        }

        string AppPath()
        {
            return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        }

        public void SynchronizeQueriedData(string entityName, string fieldName, string value)
        {
            throw new NotSupportedException();
        }


        public void RunMethod(RunnerInfo runner)
        {
        }

        /// <summary>
        /// Pages through the core's "AdminAllSpecimens" request 200 at a time, newest stamp first,
        /// until a page comes back empty. For each order it looks up the CENTRALRECEIVING ORIGREC
        /// whose ORDERFILLERNUMBER equals the specimen id. When that key differs from the one
        /// stored under KeyName, the stored key is replaced and the order is saved back to the
        /// core. Specimens with no local row are added to missing.
        /// </summary>
        public void FixIds()
        {
            var missing = new List<string>();

            var pageSize = 200;
            var startPage = 1;

            var dr = new DataRequestFilter();
            dr.DataRequestKey = "AdminAllSpecimens";
            dr.Ordering = new List<OrderingInfo> { new OrderingInfo { Direction = "DESC", FieldName = "STamp" } };
            
            while (true)
            {
                dr.NumberPerPage = pageSize;
                dr.PageNumber = startPage;
                var response = Core.GetEntityData(dr);
                var items = (List<object>)response.Data;
                if (items == null || items.Count < 1)
                {
                    break;
                }

                // Each item is cast to JObject and mapped to TestOrderInfo through JSON
                // conversion.
                foreach (JObject item in items)
                {
                    var rec = item.ToObject<TestOrderInfo>();

                    var specId = rec.SpecimenId;
                    
                    var localId = DataAccess.GetSingleValue("Select Origrec from CENTRALRECEIVING With (NoLock) Where ORDERFILLERNUMBER = @specimenid",
                        new Dictionary<string, object> { { "@specimenid", specId } });
                    if (localId == null)
                    {
                        missing.Add(specId);
                        continue;
                    }

                    var localKey = localId.ToString();
                    if (localKey != rec.GetKey(Globals.KeyName))
                    {
                        rec.UpsertKey(Globals.KeyName, localKey);
                        Core.AddOrUpdateEntityItem("TestOrder", rec);
                    }
                }

                startPage++;
            }
        }





    }
}
