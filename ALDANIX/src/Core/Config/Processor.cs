/*
 * Opens the application's LiteDbDriver repositories and migrates stored data from the VT entity
 * shapes to the current ones. The constructor loads settings through Common and registers eight
 * drivers under fixed names in Repos. The typed accessors, CheckModels and RefreshModels all go
 * through that map, casting drivers to IUpdate where needed. ConvertVTModels runs the migration in
 * order: archive the audit trail file, reload the Test records from an embedded resource, then
 * rebuild the PatientInsurance and TestOrder files. Each rebuild writes converted records into a
 * fresh file and swaps it in place of the old one, and progress goes to the console and the shared
 * Slack instance through LogIt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.CommandLineUtils;
using System.Reflection;
using System.IO;
using System.Threading.Tasks;
using ALDANIX.Repository.quaroMex.DatabaseDrivers;
using ALDANIX.Business.Interfaces;
using System.Collections.Concurrent;
using ALDANIX.Business.Settings;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Entity.Vermont;
using ALDANIX.Business.Enums;
using Newtonsoft.Json.Linq;
using ALDANIX.Business;

namespace ALDANIX.Core.Config
{
    public class Processor
    {
        /// <summary>
        /// Drivers keyed by repository name. Values are typed LiteDbDriver instances stored as
        /// object, so callers cast them back to their type or to IUpdate.
        /// </summary>
        private Dictionary<string, object> Repos;


        private CoreSettings Settings
        {
            get
            {
                return Common.Settings;
            }
        }

        private Dictionary<string, string> Repositories
        {
            get
            {
                return Common.Repositories;
            }
        }

        public Processor()
        {
           // Settings are loaded before any driver is built, because every driver receives
           // Settings; whatever CoreSettings was loaded, including null, is passed on.
           GetCoreSettings();

            Repos = new Dictionary<string, object>();

            // These keys are the names the accessors below, DoPatientInsurance and DoVTTestOrder
            // look up; renaming one makes those lookups throw KeyNotFoundException.
            Repos.Add("Facility", new LiteDbDriver<FacilityInfo>("Facility", Settings));
            Repos.Add("Test", new LiteDbDriver<TestInfo>("Test", Settings));
            Repos.Add("Physician", new LiteDbDriver<PhysicianInfo>("Physician", Settings));
            Repos.Add("Contact", new LiteDbDriver<ContactInfo>("Contact", Settings));
            Repos.Add("Patient", new LiteDbDriver<PatientInfo>("Patient", Settings));
            Repos.Add("PatientInsurance", new LiteDbDriver<PatientInsuranceInfo>("PatientInsurance", Settings));
            Repos.Add("TestOrder", new LiteDbDriver<TestOrderInfo>("TestOrder", Settings));
            Repos.Add("Reporting", new LiteDbDriver<ReportInfo>("Reporting", Settings));

        }

        /// <summary>
        /// Returns false when the loaded data has no CoreSettings. On a first run with no file, a
        /// new CoreSettingsAll is written whose CoreSettings is null, so this also returns false.
        /// </summary>
        public bool GetCoreSettings()
        {
            Common.LoadSettings();
            if (Settings == null) return false;
            return true;
        }



        /// <summary>
        /// Cache for GetTest; stays null until a matching test is found.
        /// </summary>
        private TestInfo _testInfo = null;

        /// <summary>
        /// Returns the first Test record whose Name contains Corona and remembers it after the
        /// first hit. When none matches it returns null and rescans on the next call.
        /// </summary>
        private TestInfo GetTest()
        {
            if (_testInfo != default(TestInfo))
            {
                return _testInfo;
            }

            var tests = Tests.GetAll();

            foreach (var t in tests)
            {
                if (t.Name.Contains("Corona"))
                {
                   
                    _testInfo = t;
                    break;
                }
            }
          
            
            return _testInfo;
        }


        #region Repos

        private LiteDbDriver<TestInfo> Tests => (LiteDbDriver<TestInfo>)Repos["Test"];

        private LiteDbDriver<FacilityInfo> Facilities => (LiteDbDriver<FacilityInfo>)Repos["Facility"];

        private LiteDbDriver<PatientInfo> Patients => (LiteDbDriver<PatientInfo>)Repos["Patient"];

        private LiteDbDriver<ContactInfo> Contacts => (LiteDbDriver<ContactInfo>)Repos["Contact"];

        private LiteDbDriver<PhysicianInfo> Physicians => (LiteDbDriver<PhysicianInfo>)Repos["Physician"];

        #endregion

        /// <summary>
        /// Reads an embedded resource as text. The default name is the assembly's simple name plus
        /// textID, but the first manifest name containing a dot followed by textID wins. So
        /// TestInfo.json matches a resource such as ALDANIX.Core.Resources.TestInfo.json whatever
        /// its folder. A missing resource makes GetManifestResourceStream return null, and that
        /// failure, like any other, is rethrown wrapped with the textID.
        /// </summary>
        public string GetResourceText(string textID)
        {
            try
            {
                // GetCallingAssembly is the assembly of this method's caller; from DoTests that is
                // the assembly holding Processor.
                var assemb = System.Reflection.Assembly.GetCallingAssembly();
                var sname = assemb.FullName.Split(',')[0];
                var resources = assemb.GetManifestResourceNames();

                var rname = $"{sname}.{textID}";

                
                foreach (var r in resources)
                {
                    if (r.Contains("." + textID))
                    {
                        rname = r;
                        break;
                    }
                }

                var stream = new StreamReader(assemb.GetManifestResourceStream(rname));
                var txt = stream.ReadToEnd();
                stream.Close();
                return txt;
            }
            catch (Exception ex)
            {
                throw new Exception($"Error Occured in <Vermont.SyncSide.GetResourceText>  - trying to locate the resource ({textID})  :::{ex.ToString()}");
            }
        }





        /// <summary>
        /// Names of registered repositories whose driver reports NeedsUpdated; every Repos value
        /// must implement IUpdate or the cast throws.
        /// </summary>
        public List<string> CheckModels()
        {
            var needsMigration = new List<string>();
            foreach(var kv in Repos)
            {
                if(((IUpdate)kv.Value).NeedsUpdated()) needsMigration.Add(kv.Key);
            }
            return needsMigration;
        }

        /// <summary>
        /// Runs RefreshModels for each outdated repository in parallel on the thread pool and
        /// blocks until all finish. A failure in any task surfaces from Task.WaitAll as an
        /// AggregateException, and the list returned is always empty.
        /// </summary>
        public List<string> RefreshModels()
        {
            var tasks = new List<Task>();

            foreach (var name in CheckModels())
            {
                var model = Repos[name];
                // name and model are fresh on each iteration, so each task logs and refreshes its
                // own repository.
                tasks.Add(Task.Run(() => {
                    LogIt($"Start Migration For {name}");
                   ((IUpdate) model).RefreshModels();
                   LogIt( $"Finished Migration for {name}");
                }));
            }

            Task.WaitAll(tasks.ToArray());

            return new List<string>();
        }

        public void CompletedMigration(string repo, string status)
        {
            LogIt($"{repo}: {status}");
        }


        /// <summary>
        /// Renames the AuditTrail storage file, replacing its extension with today's date as
        /// yyyyMMdd; nothing happens when the file does not exist. If that name is taken, _1, _2
        /// and so on are tried in turn. For example, X.ext becomes X.yyyyMMdd, and on a second run
        /// the same day X.yyyyMMdd_1.
        /// </summary>
        public void ArchiveAuditTrail()
        {

            // This driver is built only to learn the file path from IUpdate.StorageFilePath.
            var audit = new LiteDbDriver<AuditTrailInfo>("AuditTrail", Settings);
            var fileName = ((IUpdate)audit).StorageFilePath;

            if (!File.Exists(fileName)) return;

            var backupFile = Path.ChangeExtension(fileName, $".{DateTime.Now:yyyyMMdd}");

            var i = 1;
            while(File.Exists(backupFile))
            {
                backupFile = Path.ChangeExtension(fileName, $".{DateTime.Now:yyyyMMdd}_{i}");
                i++;
            }

            File.Move(fileName, backupFile);

            LogIt( "...... Audit Trail Archived!");
        }

     /// <summary>
     /// Every message goes to both the console and the shared Common.Slack instance.
     /// </summary>
     public void LogIt(string message)
      {
         Console.WriteLine(message);
         Common.Slack.PostMessage(message, "");
      }


      /// <summary>
      /// Order matters: DoVTTestOrder attaches the test from GetTest, which reads the Test records
      /// DoTests has just reloaded. Any exception stops the remaining steps and is only logged, not
      /// rethrown.
      /// </summary>
      public void ConvertVTModels()
        {

            try
            {
                // Archive audit Trail
                ArchiveAuditTrail();


                DoTests();

                DoPatientInsurance();

                DoVTTestOrder();

            }
            catch (Exception ex)
            {
                LogIt($"Error Converting: {ex}");
            }
        }

        /// <summary>
        /// Deletes every Test record, then upserts the single TestInfo deserialized from the
        /// embedded TestInfo.json resource.
        /// </summary>
        private void DoTests()
        {
            var tests = Tests.GetAll();

            foreach (var t in tests)
            {
                Tests.Delete(t.Key);
            }

            var testFile = GetResourceText("TestInfo.json");

            var test = FileCache.Deserialize<TestInfo>(testFile);

            Tests.Upsert(test);


        }


        /// <summary>
        /// Converts the VTPatientInsurance repository into a new PatientInsurance file and swaps it
        /// in for the current one. The VT file is copied to .BACKUP only when no backup exists, so
        /// the first backup is kept across runs. The new file is built beside the current one after
        /// any leftover from an earlier attempt is deleted. Indexes are copied first, then every
        /// record is converted and upserted. There is no per-record error handling, so one failing
        /// record aborts the step before the old file is touched.
        /// </summary>
        private void DoPatientInsurance()
        {
            LogIt( "Start:  VT Patient Insurance => Patient Insurance");
         var pi = Repos["PatientInsurance"];
         var vtrepMigrator = new LiteDbDriver<VTPatientInsuranceInfo>("VTPatientInsurance", Settings);

         var vtrepFile = ((IUpdate)vtrepMigrator).StorageFilePath;
            var pirepFile = ((IUpdate)pi).StorageFilePath;

            // Path.ChangeExtension swaps only the last extension, so X.ext becomes X.BACKUP in the
            // same folder.
            var backupFile = Path.ChangeExtension(vtrepFile, ".BACKUP");
            if (!File.Exists(backupFile))
            {
                File.Copy(vtrepFile, backupFile);
            }

            LogIt( "...... Backup Created!");


            var newFile = Path.ChangeExtension(pirepFile, ".PatientInsurance");

            if (File.Exists(newFile))
            {
                File.Delete(newFile);
            }

            // The driver is given newFile, so records go into the new file rather than into
            // pirepFile until the swap below.
            var newRepo = new LiteDbDriver<ALDANIX.Business.Entity.PatientInsuranceInfo>("PatientInsurance", Settings, newFile);

            LogIt( "...... Building Indexes");
            foreach (var kv in vtrepMigrator.GetIndexes())
            {

                var indexName = kv.Key;
                var unique = kv.Value;

                // Each index keeps the uniqueness flag it had in the VT repository.
                newRepo.AddIndex(indexName, unique);
            }

            LogIt( "...... Converting VTPatientInsurance Data");

            // Progress is logged at most about once a minute: each time the deadline passes it
            // moves one minute ahead.
            var timer = DateTime.Now.AddMinutes(1);

            var cnt = 0;

            foreach (var rec in vtrepMigrator.GetAll())
            {

                var newrec = ConvertVTPatientInsurance(rec);

                if (newrec != null)
                {
                    newRepo.Upsert(newrec);
                    cnt++;
                }

                if (timer < DateTime.Now)
                {
                    LogIt($"Still doing VTPatientInsurance, we have done ({cnt}) so far.");
                    timer = DateTime.Now.AddMinutes(1);
                }
            }

            LogIt( $"...... Done with VT PatientInsurance, converted {cnt} items");

            // The new database is closed before its file is moved onto the old path.
            newRepo.CloseDB();

            LogIt( "...... Removing old Repo File");

            // The old file is deleted first because File.Move fails when the destination exists.
            File.Delete(pirepFile);
            LogIt($"...... New File Created: {pirepFile}");

            File.Move(newFile, pirepFile);


        }


        /// <summary>
        /// Copies same-named properties through a JObject round trip, then sets fields explicitly,
        /// including renamed ones: InsuredFullName becomes InsuredName and IDNumber becomes
        /// PolicyId.
        /// </summary>
        private PatientInsuranceInfo ConvertVTPatientInsurance(VTPatientInsuranceInfo rec)
        {
            var x = FileCache.Serialize(rec);

            var newrec = JObject.FromObject(rec).ToObject<PatientInsuranceInfo>();

            newrec.PatientKey = rec.PatientKey;
            newrec.MedicaidNumber = rec.MedicaidNumber;

            newrec.Key = rec.Key;
            newrec.InsuranceProviderName = rec.InsuranceProviderName;
            newrec.InsuredName = rec.InsuredFullName;
            newrec.RelationshipToInsured = rec.RelationshipToInsured;
            newrec.IsPrimary = rec.IsPrimary;
            newrec.PolicyId = rec.IDNumber;
            newrec.GroupNumber = rec.GroupNumber;

            return newrec;

        }


        /// <summary>
        /// Rebuilds the TestOrder file from VTTestOrder data. Unlike DoPatientInsurance, the VT
        /// records are read from the .BACKUP copy, since the live file is replaced at the end. The
        /// backup is made only when absent, so a rerun converts the first backup again, not the
        /// previous run's result. Failing records are skipped and their messages logged together,
        /// and the file swap still happens.
        /// </summary>
        private void DoVTTestOrder()
        {
            LogIt("Start:  VT TestOrder => TestOrder");

            var torder = Repos["TestOrder"];

            var tOrderFile = ((IUpdate)torder).StorageFilePath;

            var backupFile = Path.ChangeExtension(tOrderFile, ".BACKUP");
            if (!File.Exists(backupFile))
            {
                File.Copy(tOrderFile, backupFile);
            }

            LogIt( "...... VTTestOrder: Backup Created!");


            var newFile = Path.ChangeExtension(tOrderFile, ".TestOrder");

            if (File.Exists(newFile))
            {
                File.Delete(newFile);
            }


            // The VT reader opens the backup, leaving tOrderFile free to be deleted and replaced.
            var VTTestOrderMigrator = new LiteDbDriver<VTTestOrderInfo>("TestOrder", Settings, backupFile);


            var newRepo = new LiteDbDriver<ALDANIX.Business.Entity.TestOrderInfo>("TestOrder", Settings, newFile);


            LogIt( "...... VTTestOrder: Building Indexes");
            foreach (var kv in VTTestOrderMigrator.GetIndexes())
            {

                var indexName = kv.Key;
                var unique = kv.Value;

                newRepo.AddIndex(indexName, unique);
            }


            List<string> errors = new List<string>();

            LogIt("...... VTTestOrder: Converting Data");

            var cnt = 0;

            var timer = DateTime.Now.AddMinutes(1);


            var oldOrders = VTTestOrderMigrator.GetAll();




            foreach (var rec in oldOrders)
            {
                try
                {


                    var newrec = ConvertVTTestOrder(rec);

                    // cnt counts only records written; orders for which ConvertVTTestOrder returns
                    // null, such as Urine orders, are dropped without a message.
                    if (newrec != null)
                    {
                        newRepo.Upsert(newrec);
                        cnt++;
                    }

                    if (timer < DateTime.Now)
                    {
                        LogIt($"Still doing VTTestOrder, we have done ({cnt}) so far.");
                        timer = DateTime.Now.AddMinutes(1);
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is kept; the lookup exceptions from ConvertVTTestOrder name
                    // the order key in it.
                    errors.Add(ex.Message);

                }
            }

            if (errors.Count > 0)
            {
                LogIt($"ERRORS: {String.Join("\n", errors.ToArray())}");
            }


            LogIt( $"...... VTTestOrder: Done, converted {cnt} items");
            newRepo.CloseDB();

            LogIt( "...... VTTestOrder: Removing old Repo File");

            File.Delete(tOrderFile);
            File.Move(newFile, tOrderFile);

            LogIt( $"...... VTTestOrder: New File Created: {tOrderFile}");

        }



        /// <summary>
        /// Lists VTTestOrderInfo public properties that TestOrderInfo lacks or declares with
        /// another type; properties found only on TestOrderInfo are not reported. Types must match
        /// exactly, so int against int? counts as a mismatch.
        /// </summary>
        public List<string> CompareVTClasses()
        {
            var vtTestOrderProps = typeof(VTTestOrderInfo).GetProperties(BindingFlags.Public | BindingFlags.Instance).ToList<PropertyInfo>();
            var torderProps = typeof(TestOrderInfo).GetProperties(BindingFlags.Public | BindingFlags.Instance).ToList<PropertyInfo>();

            var vtProps = new Dictionary<string, PropertyInfo>();

            var tOrderProps = new Dictionary<string, PropertyInfo>();

            foreach(var prop in vtTestOrderProps)
            {
                var name = prop.Name;
                vtProps.Add(name, prop);
            }

            foreach (var prop in torderProps)
            {
                var name = prop.Name;
                tOrderProps.Add(name, prop);
            }

            var errors = new List<string>();

            foreach(var kv in vtProps)
            {
                var name = kv.Key;
                if (!tOrderProps.ContainsKey(name))
                {
                    errors.Add($"TestOrder does not contain the property {name} from VTTestorder.");
                }
                else
                {
                    var tOrderProp = tOrderProps[name];
                    var vtProp = kv.Value;
                    if (tOrderProp.PropertyType != vtProp.PropertyType)
                    {
                        errors.Add($"TestOrder property {name} if of type {tOrderProp.PropertyType} and from VTTestOrder the type is {vtProp.PropertyType}.");
                    }
                }
            }

            return errors;

        }


        /// <summary>
        /// Maps one VT order to a TestOrderInfo, or returns null when ExternalId is Urine. It
        /// throws when the facility, patient or contact is missing, or when the facility's
        /// InternalStatus is not Active. DoVTTestOrder then records the message and skips the
        /// order.
        /// </summary>
        private TestOrderInfo ConvertVTTestOrder(VTTestOrderInfo rec)
        {

             var x = FileCache.Serialize(rec);

            if (rec.ExternalId == "Urine")
            {
                // Looking for a strip test order.
                return null;
            }
            // TestsSelected is cleared on the source record, which mutates it, so the JObject copy
            // does not carry the old list; below it is replaced with the single test from GetTest.
            rec.TestsSelected = null;
            var newrec = JObject.FromObject(rec).ToObject<TestOrderInfo>();

            // Fill in the data from the lookups
            var careCloudFacility =  Facilities.Get(rec.FacilityKey);
            if (careCloudFacility == null)
            {
                throw new Exception($"Facility ({rec.FacilityKey}) as not found for this Order {rec.Key}.");
            }

            if (careCloudFacility.InternalStatus != PortalStatus.Active)
            {
                throw new Exception($"Facility ({rec.FacilityKey}) is not active in the portal, we will not import this specimen {rec.Key}.");
            }

            newrec.FillFacilityDetails(careCloudFacility);


            var patient =  Patients.Get(rec.PatientKey);
            if (patient == null)
            {
                throw new Exception($"Patient ({rec.PatientKey}) as not found for this Order {rec.Key}.");
            }
           
            newrec.FillPatientDetails(patient);


            var contact =  Contacts.Get(rec.ContactKey);
            if (contact == null)
            {
                throw new Exception($"Contact ({rec.ContactKey}) as not found for this Order {rec.Key}.");
            }

           

            newrec.FillContactDetails(contact);

            newrec.TestsSelected = new List<TestInfo>();
            newrec.TestsSelected.Add(GetTest());

            // Normal Updates
                newrec.DateCollected = rec.DateCollected;
                newrec.DateReceived = rec.DateReceived;

                newrec.PrimaryInsuranceName = rec.PatientPrimaryInsuranceName;
                newrec.PrimaryInsuranceInsuredName = rec.PatientPrimaryInsuranceSubscriberName;
                newrec.PrimaryInsuranceRelationshipToInsured = rec.PatientPrimaryInsuranceRelationshipToSubscriber;
                newrec.PrimaryInsurancePolicyId = rec.PatientPrimaryInsuranceIDNumber;
                newrec.PrimaryInsuranceGroupNumber = rec.PatientPrimaryInsuranceGroupNumber;

                newrec.SecondaryInsuranceName = rec.PatientSecondaryInsuranceName;
                newrec.SecondaryInsuranceInsuredName = rec.PatientSecondaryInsuranceSubscriberName;
                newrec.SecondaryInsuranceRelationshipToInsured = rec.PatientSecondaryInsuranceRelationshipToSubscriber;
                newrec.SecondaryInsurancePolicyId = rec.PatientSecondaryInsuranceIDNumber;
                newrec.SecondaryInsuranceGroupNumber = rec.PatientSecondaryInsuranceGroupNumber;


                newrec.ScreeningReason = rec.ReasonForTest;

                newrec.SpecimenSource = new List<string>();
                // ExternalId moves into SpecimenSource here and is cleared on the new record
                // further down.
                if (!string.IsNullOrEmpty(rec.ExternalId))
                {
                    newrec.SpecimenSource.Add(rec.ExternalId);
                }

                newrec.Outcome = rec.Outcome;
                newrec.OutcomePending = rec.OutcomePending;
                newrec.Status = rec.Status;
            


                newrec.IsSynced = true;
                newrec.IsNew = false;

                newrec.Comment = rec.SpecimenComment;
                newrec.SpecimenId = rec.LimsAccessionId;
                newrec.DateSubmitted = rec.DateSubmitted;
                newrec.ExternalId = null;

                newrec.NeedsReSynced = true;

            return newrec;


        }



    }

}
