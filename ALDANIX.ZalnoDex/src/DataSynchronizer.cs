/*
 * Implements ISynchronizer by moving pending sync rows from DataAccess to the core connection and
 * routing single-item changes to entity translators that Common.GetEntityTranslator looks up by
 * entity name. Setup writes the key name, sync settings and core connection into the static
 * Globals, and the properties below read them back, so Setup must run before any call that uses
 * Core or KeyName. GetNextSyncRecords turns sync-table rows into SyncIndex items. Along the way it
 * passes rows with an ERROR repo, rows with no customer, and all rows of inactive customers to the
 * DataAccess archive calls. The bulk sync methods push every translator record to Core and write
 * each record that fails as JSON into a Logs folder. RunMethod dispatches named maintenance jobs
 * to the Job, Sample and Facility translators.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using ALDANIX.Business.Journals;
using System.Linq;
using ALDANIX.Business;
using System.IO;
using ALDANIX.ZalnoDex.Entities;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Settings;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Enums;

namespace ALDANIX.ZalnoDex
{
    public class DataSynchronizer : ISynchronizer
    {
        /// <summary>
        /// These properties read Globals on every access, so they always reflect the most recent
        /// Setup call or settings load.
        /// </summary>
        AppSettings Settings => Globals.Settings;
        ICoreConnection Core => Globals.Core;
        SyncSettings SyncSettings => Globals.SyncSettings;
        public string SupportEmailAddress => Settings.SupportEmailAddress;

        /// <summary>
        /// KeyName becomes each SyncIndex's SyncFrom and the prefix passed to SetKey.
        /// </summary>
        private string KeyName => Globals.KeyName;

        /// <summary>
        /// The values are stored statically, so every DataSynchronizer instance shares the values
        /// set by the last call.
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
        /// Any exception from the online check becomes a failed response that carries the full
        /// exception text instead of propagating.
        /// </summary>
        public MessageResponse IsOnline
        {
            get
            {
                try
                {
                    return DataAccess.IsOnline();
                }
                catch (Exception ex)
                {
                    return new MessageResponse
                    {
                        Result = false,
                        Message = ex.ToString()
                    };
                }
            }
        }

        public MessageResponse AddNewItem(string aldanixEntityName, string itemJson)
        {
            var eTranslator = Common.GetEntityTranslator(aldanixEntityName);

            // An entity name with no translator reports success and does nothing.
            if (eTranslator == null)
                return new MessageResponse
                {
                    Result = true
                };

            return eTranslator.AddNewItem(itemJson);
        }

        public MessageResponse UpdateItem(string aldanixEntityName, string origrec, string itemJson)
        {
            var eTranslator = Common.GetEntityTranslator(aldanixEntityName);

            if (eTranslator == null)
                return new MessageResponse
                {
                    Result = true
                };

            return eTranslator.UpdateItem(origrec, itemJson);
        }

        /// <summary>
        /// Reports success without contacting a translator or DataAccess.
        /// </summary>
        public MessageResponse DeleteItem(string aldanixEntityName, string origrec)
        {
            return new MessageResponse
            {
                Result = true
            };
        }

        public void ProcessingSyncRecord(string syncTableUniqueId)
        {
            ArchieveSyncRecord(syncTableUniqueId); 
        }

        /// <summary>
        /// Looks the row up by its unique id and archives it by its trimmed REPO and KEY values.
        /// CreateSyncsFromTable instead archives by the row's Id.
        /// </summary>
        public void ArchieveSyncRecord(string syncTableUniqueId)
        {
            var row = DataAccess.GetSyncRecordRow(syncTableUniqueId);
            // A missing row means it was already archived, so a repeated call for the same id is
            // harmless.
            if(row == null)
            {
                //Already archived - so just ignore and continue
                return;
            }
            var repo = row["REPO"].ToString().Trim();
            var key = row["KEY"].ToString().Trim();

            DataAccess.ArchiveSyncRecord(repo, key);
        }

        public object GetALDANIXEntityItemForJournal(SyncIndex journal)
        {
            var eTranslator = Common.GetEntityTranslator(journal.ALDANIXEntityName);

            if (eTranslator == null)
                return null;

            return eTranslator.GetALDANIXModel(journal);
        }

        public List<SyncIndex> GetNextSyncRecords()
        {

            // An empty table yields an empty list rather than null.
            var tableData = DataAccess.GetSyncRecords(true);

            if (tableData.Rows.Count < 1)
                return new List<SyncIndex>();

            return CreateSyncsFromTable(tableData);
        }

        private List<SyncIndex> CreateSyncsFromTable(DataTable syncData)
        {
            // Keyed by SyncIndex.Title, so only the first row with a given Title is kept. Later
            // rows with the same Title are neither returned nor archived in this pass.
            var newSyncs = new Dictionary<string, SyncIndex>();

            //Problems with customers means to stop but to do that we need to ignore the existing results as well.
            bool noCustomersExist = false;

            foreach (DataRow row in syncData.Rows)
            {
                var id = row["Id"].ToString().Trim();
                var repo = row["REPO"].ToString().Trim();
                // The ERROR check ignores case because the repo value is upper-cased before
                // comparing.
                if (repo.ToUpper() == "ERROR")
                {
                    DataAccess.ArchiveSyncRecord(id);
                    continue;
                }

                // The stamp is converted to UTC before it is stored on the SyncIndex.
                var stamp = Convert.ToDateTime(row["STAMP"]).ToUniversalTime();
                var key = row["KEY"].ToString().Trim();
                var customerId = row["CUSTOMER_ID"].ToString().Trim();
                // Rows without a customer are archived by Id and skipped.
                if (string.IsNullOrEmpty(customerId))
                {
                    DataAccess.ArchiveSyncRecord(id);
                    continue;
                }

                var sync = new SyncIndex
                {
                    ALDANIXEntityName = repo,
                    ClientSyncId = id,
                    CrudAction = row["CRUDACTION"].ToString().Trim(),
                    SyncFrom = KeyName
                };
                sync.SetKey(KeyName, key);
                // Every sync produced here gets the same fixed priority, 900.
                sync.Priority = 900;
                sync.Stamp = stamp;

                // The customer lookup runs only for a Title not yet seen, so a duplicate row does
                // not trigger another facility fetch.
                if (!newSyncs.ContainsKey(sync.Title))
                {
                    // An inactive or unknown customer archives all of that customer's sync records
                    // and stops the scan, so rows after this one wait for a later call.
                    if (!CustomerIsActive(customerId))
                    {
                        DataAccess.ArchiveCustomerSyncRecords(customerId);
                        noCustomersExist = true;
                        break;
                    }
                    newSyncs.Add(sync.Title, sync);
                }

            }

            // After an early stop, the syncs collected so far are returned. If none were
            // collected, the result is null instead of an empty list. Example: when the first
            // row's customer is inactive, newSyncs is empty and GetNextSyncRecords returns null.
            if (noCustomersExist)
            {
                if (newSyncs.Count > 0) return newSyncs.Values.ToList();
                return null;
            }

            return newSyncs.Values.ToList();
        }

        /// <summary>
        /// Fetches (or adds) the client Facility record for the customer id. Only a non-null
        /// facility whose InternalStatus is PortalStatus.Active counts as active.
        /// </summary>
        private bool CustomerIsActive(string customerId)
        {
            var facility = Common.GetOrAddClientRecord<ALDANIX.Business.Entity.FacilityInfo>("Facility", customerId);
                        
            if (facility == null)
                return false;

            if (facility.InternalStatus != PortalStatus.Active)
                return false;
            
            return true;
        }

        public void CleanUpArchives()
        { 
            DataAccess.CleanSyncTable();
        }

        /// <summary>
        /// The entity name must resolve to a translator. Each record is sent to Core on its own,
        /// and a failure only dumps that record, so one bad record does not stop the rest.
        /// </summary>
        public void SynchronizeAllData(string entityName)
        {
            // The Logs folder sits beside the entry assembly, which can differ from the AppDomain
            // base directory that Logger uses.
            var issuesFolder = $@"{AppPath()}\Logs";
            var e = Common.GetEntityTranslator(entityName);
            e.GetEachRecord(obj =>
            {
                try
                {
                    Core.AddOrUpdateEntityItem(entityName, obj);
                }
                catch (Exception ex)
                {
                    // The file name drops < and > and turns | into -, characters Windows rejects
                    // in paths. Example: entity Sample with ToString "A<1>|2" gives "Sample --
                    // A1-2.json".
                    FileCache.DumpToFile($@"{issuesFolder}\{entityName} -- {obj.ToString().Replace("<", "").Replace(">", "").Replace("|", "-")}.json", obj);
                }
            });
        }

        private string AppPath()
        {
            return Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
        }

        /// <summary>
        /// Works like SynchronizeAllData, but only for records the translator returns for the given
        /// field and value.
        /// </summary>
        public void SynchronizeQueriedData(string entityName, string fieldName, string value)
        {
            var issuesFolder = $@"{AppPath()}\Logs";
            var e = Common.GetEntityTranslator(entityName);
            e.GetEachQueriedRecord(fieldName, value, obj =>
            {
                try
                {
                    Core.AddOrUpdateEntityItem(entityName, obj);
                }
                catch (Exception ex)
                {
                    FileCache.DumpToFile($@"{issuesFolder}\{entityName} -- {obj.ToString().Replace("<", "").Replace(">", "").Replace("|", "-")}.json", obj);
                }
            });
        }

        /// <summary>
        /// Runs a method on the Custom Runner
        /// </summary>
        public void RunMethod(RunnerInfo runner)
        {
            var method = runner.MethodName;
            // Names not listed fall to default and leave runner.Results unchanged.
            switch (method)
            {
                case "FixJobPurchaseOrder":
                    runner.Results = FixJobPurchaseOrder();
                    break;
                case "ActiveFacilityReportsNeverNew":
                    runner.Results = ActiveFacilityReportsNeverNew();
                    break;
                case "AddDescriptionBC":
                    runner.Results = AddDescriptionBC();
                    break;
                case "ResyncFromDate":
                    // Parameters must be a List<object> whose first element converts to a
                    // DateTime; any other shape throws here.
                    runner.Results = ResyncFromDate(Convert.ToDateTime(((List<object>)runner.Parameters)[0]));
                    break;
                case "SyncActiveFacilities":
                    runner.Results = SyncActiveFacilities();
                    break;
                case "FixForgotReportsInSubDirectorys":
                    runner.Results = FixForgotReportsInSubDirectorys();
                    break;
                case "FixReportKeys":
                    runner.Results = FixReportKeys();
                    break;
                case "SetFacilityContacts":
                    runner.Results = SetFacilityContacts();
                    break;
                case "FixSampBatchNumber":
                    runner.Results = FixSampBatchNumber();
                    break;
                default:
                    break;
            }
        }

        private object FixSampBatchNumber()
        {
            // Each helper casts the looked-up translator to its concrete type, runs the job, and
            // returns true once it finishes. ResyncFromDate instead returns the translator's own
            // result.
            var entity = (Sample)Common.GetEntityTranslator("Sample");
            entity.FixSampBatchNumber();
            return true;
        }

        private object SetFacilityContacts()
        {
            var entity = (Facility)Common.GetEntityTranslator("Facility");
            entity.SetFacilityContacts();
            return true;
        }

        private object FixReportKeys()
        {
            var entity = (Job)Common.GetEntityTranslator("Job");
            entity.FixReportKeys();
            return true;
        }

        private bool FixForgotReportsInSubDirectorys()
        {
            var entity = (Job)Common.GetEntityTranslator("Job");
            entity.FixForgotReportsInSubDirectorys();
            return true;
        }

        private bool SyncActiveFacilities()
        {
            var entity = (Sample)Common.GetEntityTranslator("Sample");
            entity.SyncActiveFacilities();
            return true;
        }

        private bool ResyncFromDate(DateTime dt)
        {
            var entity = (Sample)Common.GetEntityTranslator("Sample");
            return entity.ResyncFromDate(dt);
        }

        MessageResponse FixJobPurchaseOrder()
        {
            var sampler = Common.GetEntityTranslator("Job") as Job;
            sampler.FixJobPONumber();
            // After the PO numbers are fixed, a PONumber.FIXED marker file holding the local
            // completion time is written to the Logs folder.
            FileCache.DumpToFile($@"{AppPath()}\Logs\PONumber.FIXED", $"Done - {DateTime.Now.ToString()}");
            return new MessageResponse
            {
                Result = true,
                Message = "All Jobs PO Numbers are fixed."
            };
        }

        bool AddDescriptionBC()
        {
            var sampler = Common.GetEntityTranslator("Sample") as Sample;
            sampler.AddDescriptionBC();
            return true;
        }

        bool ActiveFacilityReportsNeverNew()
        {
            // Fetches only facilities whose InternalStatus is Active.
            var facilities = Core.GetEntityData<Business.Entity.FacilityInfo>("Facility", "InternalStatus", PortalStatus.Active);
            foreach (var facility in facilities)
            {
                var rData = new Dictionary<string, object>();
                rData.Add("FacilityKey", facility.Key);
                // ToStamp is the current local time minus one day. Example: a run at 10:00 sends
                // 10:00 on the previous day.
                rData.Add("ToStamp", DateTime.Now.AddDays(-1));
                // Posts one request per facility to the Reporting controller's
                // FacilityReportsAsNeverNew method.
                Core.RunCustomControllerPostMethod("Reporting", "FacilityReportsAsNeverNew", rData);
            }
            return true;
        }
    }
}
