using System;
using System.Collections.Generic;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Responses;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Settings;
using System.IO;
using ALDANIX.Business;
using Newtonsoft.Json.Linq;
using Chilkat;
using ALDANIX.Business.Entity;
using Newtonsoft.Json;
using ALDANIX.ZALRIRIX.Business;
using ALDANIX.Business.Enums;
using System.Linq;
using ALDANIX.Business.Helpers;
using System.Net.Http;
using System.Text;
using System.Net;

namespace ALDANIX.ZALRIRIX
{
    /// <summary>
    /// Your custom DataSynchronizer
    /// </summary>
    public class DataSynchronizer : ISynchronizer
    {
        private MySettings Settings => Globals.Settings;
        private List<FIPSCodeInfo> FIPSCodes => Globals.FIPSCodes;
        private List<HL7CodeInfo> HL7Codes => Globals.HL7Codes;
        public ICoreConnection Core => Globals.Core;
        private SyncSettings AppSettings => Globals.LimsConnectSettings;
        /// <summary>
        /// this is your magic key.  what you want your key to stand for will be decied by "You". This can be anything from account number, some UID or just a Unique Fieldname.
        /// </summary>
        private string KeyName => Globals.KeyName;
        /// <summary>
        /// You Must call this method before you do anything
        /// </summary>
        public void Setup(string yourKeyName, SyncSettings settings, ICoreConnection aldanix)
        {
            Globals.KeyName = yourKeyName;
            Globals.LimsConnectSettings = settings;
            Globals.Core = aldanix;
        }

        public void Dispose()
        {
        }

        #region Properties
        public string SupportEmailAddress => Settings.SupportEmailAddress;
        public MessageResponse IsOnline
        {
            get
            {
                try
                {
                    // A connection failure throws from GetFTPConnection and is turned into a false
                    // result here, so the null check is only a fallback.
                    using (var sFtp = GetFTPConnection())
                    {
                        if (sFtp == null) return new MessageResponse { Result = false, Message = string.Format("FTP [{0}] is Not OnLine!",Settings.SFTPAddress) };
                    }
                    return new MessageResponse { Result = true };
                }
                catch(Exception oex)
                {
                    return new MessageResponse { Result = false, Message = string.Format("Error: {0}",oex.Message) };
                }
            }
        }
        #endregion

        #region Core Methods
        public MessageResponse AddNewItem(string aldanixEntityName, string itemJson)
        {
            // Only test orders are sent out; any other entity reports success without doing
            // anything.
            if (aldanixEntityName.ToLower() != "testorder") return MessageResponse.Good("");
            
            //message type being build
            var dict = FileCache.Deserialize<Dictionary<string, object>>(itemJson);
            var jOrder = FileCache.Deserialize<TestOrderInfo>(itemJson);
            // Partial results are skipped and reported as success, so only orders in other states
            // reach the integration engine.
            if (jOrder.Status == TestOrderStatus.PartialResult) return MessageResponse.Good("");
            // Header fields from the incoming JSON take precedence; the settings only fill in keys
            // that are absent.
            if (!dict.ContainsKey("ReceivingApplication")) dict.Add("ReceivingApplication", Settings.ReceivingApplication);
            if (!dict.ContainsKey("SendingApplication")) dict.Add("SendingApplication", Settings.SendingApplication);
            if (!dict.ContainsKey("ReceivingFacility")) dict.Add("ReceivingFacility", Settings.ReceivingFacility);
            ConvertToHL7(dict);
            var json = JsonConvert.SerializeObject(dict);
            // SendToMirth either returns true or throws, so the check below only guards against a
            // false return.
            var ok = SendToMirth(json);
            if (!ok) throw new Exception("Error - Failed to send the file to the Mirth Server!  Please check if it is online and functioning.");
            // "NoKeyNeeded" tells the caller that no external key is produced for this item.
            return new MessageResponse { Result = true, Message = "NoKeyNeeded" };
        }

        public MessageResponse UpdateItem(string aldanixEntityName, string uniqueId, string itemJson)
        {
            if (aldanixEntityName.ToLower() == "facility")
            {
                var srec = FileCache.Deserialize<FacilityInfo>(itemJson);
                if (srec == null) return new MessageResponse { Result = true };
                // Facilities are saved back only once, the first time they are seen
                // unsynchronised, which prevents an update loop.
                if (!srec.DataSynchronized)
                {
                    srec.DataSynchronized = true;
                    Core.AddOrUpdateEntityItem("Facility", srec);
                }
            }
            return new MessageResponse { Result = true };
        }

        public MessageResponse DeleteItem(string aldanixEntityName, string uniqueId)
        {
            return new MessageResponse { Result = true };
        }

        #endregion

        #region Synchronizing

        /// <summary>
        /// for full sync, makes a record in the files system as Completed
        /// </summary>
        /// <param name="clientSyncKey"></param>
        public void ArchieveSyncRecord(string clientSyncKey)
        {
            string dataFilePath = clientSyncKey;
            // A record counts as archived once a .Synced file exists; a missing data file falls
            // back to its .Pending name before the move.
            var syncedFilePath = Path.ChangeExtension(dataFilePath, ".Synced");
            if (!File.Exists(dataFilePath)) dataFilePath = Path.ChangeExtension(dataFilePath, ".Pending");
            //if Synced file found, don't have to do anything
            if (File.Exists(syncedFilePath)) return;
            //Moves to the synced folder
            if (File.Exists(dataFilePath)) File.Move(dataFilePath, syncedFilePath);
        }

        /// <summary>
        /// in processing an record this simply will inform you can do nothing or take appropriate action
        /// </summary>
        /// <param name="clientSyncKey"></param>
        public void ProcessingSyncRecord(string clientSyncKey)
        {
            string dataFilePath = clientSyncKey;
            string pendingFilePath = Path.ChangeExtension(dataFilePath, ".Pending");
            // Returns if the file is already pending; otherwise the move throws when the original
            // file does not exist either.
            if (File.Exists(pendingFilePath)) return;
            //change back to pending
            File.Move(dataFilePath, pendingFilePath);
        }


        /// <summary>
        /// when called this will produce the smallest json Entity item thats needed to send to ALDANIX
        /// </summary>
        /// <param name="journal"></param>
        /// <returns></returns>
        public object GetALDANIXEntityItemForJournal(SyncIndex journal)
        {

            string dataFilePath = journal.ClientSyncId;
            //either file could be found
            string pendingFilePath = Path.ChangeExtension(dataFilePath, ".Pending");
            // The cached file may be pending or already synced, so either name is tried; null
            // means neither exists on disk.
            if (!File.Exists(pendingFilePath)) pendingFilePath = Path.ChangeExtension(dataFilePath, ".Synced");
            if (!File.Exists(pendingFilePath)) return null;
            //tear the filename appart and get order number and date
            List<string> parts = Path.GetFileNameWithoutExtension(dataFilePath).Split('_').ToList();
            string fileName = Path.GetFileName(dataFilePath);
            string orderId = parts[1];
            DateTime dtStamp = GetDateTime(parts[parts.Count - 2]);
            string typeOfReport = GetStatusCode(parts.Last());
            //get the limskey ready to pass to core
            //remove time and type from end
            parts.RemoveAt(parts.Count - 1);
            parts.RemoveAt(parts.Count - 1);
            //remove order order and type
            parts.RemoveAt(1);
            parts.RemoveAt(0);
            string limskey = string.Join("_", parts);
            
            //create the Reporting info
            var ri = new ReportInfo();
            ri.AttachedToLimsKey = limskey;
            ri.AttachedToEntity = "TestOrder";
            ri.AttachedToKey = orderId;
            ri.AttachmentFileBytes = File.ReadAllBytes(pendingFilePath);
            ri.DateReceived = Convert.ToDateTime(dtStamp);
            ri.Description = fileName;
            ri.FileType = "application/pdf";
            ri.Name = fileName;
            ri.TypeOfReport = typeOfReport;
            // The order is updated before the report is returned, so the order carries this
            // system's key even if the report itself is not stored later.
            UpdateCoreItem(ri);
            return ri;
        }

        //get basic stuff done from this side.  Hurry though
        private void UpdateCoreItem(ReportInfo ri)
        {
            var json = Core.GetEntityItem("TestOrder", ri.AttachedToKey);
            if (json == null) return;
            var rec = json.ToObject<TestOrderInfo>();
            rec.UpsertKey(Globals.KeyName, ri.AttachedToLimsKey);
            // An existing accession id is kept; the limskey only fills an empty one.
            if (string.IsNullOrEmpty(rec.LimsAccessionId)) rec.LimsAccessionId = ri.AttachedToLimsKey;
            Core.AddOrUpdateEntityItem("TestOrder", rec);

        }
        /// <summary>
        /// "If 'IsWorker' is true, then you know we need to check for work to do and return it if found
        /// </summary>
        /// <returns>
        /// This will return a job if a job was found
        /// Null if no job was found.  Just means the Worker will try again after the designated time is up
        /// Exception Error if something bad happen.  The Tread will then shut down!
        /// </returns>
        public SyncIndex GetNextSyncRecord()
        {
            SyncIndex sRec = null;
            using (var sFtp = GetFTPConnection())
            {
                if (sFtp == null) throw new Exception("The Connection to the FTP Server is not working.  Please check user/Pass and if the system is Online");
                //Open the directory you want
                var handle = sFtp.OpenDir(Settings.SFTPFolder);
                if (!sFtp.LastMethodSuccess) throw new Exception(sFtp.LastErrorText);

                //Get the directory listing:
                var dirListing = sFtp.ReadDir(handle);
                if (!sFtp.LastMethodSuccess) throw new Exception(sFtp.LastErrorText);
                //Iterate over the files:
                int i;
                //Get the number of files and subdirectories we have
                int n = dirListing.NumFilesAndDirs;
                // An empty folder returns null before the cache folder is created and without
                // closing the handle.
                if (n == 0) return null;
                var cacheFolder = Path.Combine(AppSettings.CacheLocation, Settings.FacilityName);
                if (!Directory.Exists(cacheFolder)) Directory.CreateDirectory(cacheFolder);
                bool ok = false;
                for (i = 0; i <= n - 1; i++)
                {
                    var file = dirListing.GetFileObject(i);
                    // Only files whose names start with the facility name are taken, compared
                    // case-insensitively; anything else in the folder is ignored.
                    if (file.Filename.ToLower().StartsWith(Settings.FacilityName.ToLower()))
                    {
                        //Download it:
                        var savePath = Path.Combine(cacheFolder, file.Filename);
                        //tear the filename appart and get order number and date
                        List<string> parts = Path.GetFileNameWithoutExtension(file.Filename).Split('_').ToList();
                        string orderId = parts[1];
                        DateTime dtStamp = GetDateTime(parts[parts.Count - 2]);
                        string typeOfReport = GetStatusCode(parts.Last());
                        //get the limskey ready to pass to core
                        //remove time and type from end
                        parts.RemoveAt(parts.Count - 1);
                        parts.RemoveAt(parts.Count - 1);
                        //remove order order and type
                        parts.RemoveAt(1);
                        parts.RemoveAt(0);
                        string limskey = string.Join("_",parts);

                        string path = Path.Combine(Settings.SFTPFolder, file.Filename).Replace(@"\", "/");
                        // The remote file is removed only after a successful download, so a failed
                        // download leaves it on the server for the next run.
                        ok = sFtp.DownloadFileByName(path, savePath);
                        if (!ok) throw new Exception(string.Format("Error - While Downloading from FTP ***{0}***", sFtp.LastErrorText));
                        sRec = new SyncIndex();
                        sRec.CrudAction = "Add";
                        sRec.SetKey(Globals.KeyName, limskey);
                        sRec.ALDANIXEntityName = "Reporting";
                        // 999 marks this record as low priority so it is processed after other
                        // work.
                        sRec.Priority = 999; //use low priority so the process gets done last
                        sRec.Stamp = dtStamp;
                        // The local cache path serves as the sync id, and the later Archieve,
                        // Processing and GetALDANIX methods rename or read this file by changing
                        // its extension.
                        sRec.ClientSyncId = savePath;
                        ok = sFtp.RemoveFile(path);
                        if (!ok) throw new Exception(string.Format("Error - While removing  file from FTP ***{0}***", sFtp.LastErrorText));
                        //we only allow for one at a time.  our process will run again until nothing is found
                        break;
                    }
                }
                ok = sFtp.CloseHandle(handle);
                if (!ok) throw new Exception(string.Format("Error - trying to close the FTP Channel ***{0}***", sFtp.LastErrorText));
            }
            return sRec;

        }

        /// <summary>
        /// "If 'IsWorker' is true, then you know we need to check for work to do and return it if found
        /// </summary>
        /// <returns>
        /// This will return a job if a job was found
        /// Null if no job was found.  Just means the Worker will try again after the designated time is up
        /// Exception Error if something bad happen.  The Tread will then shut down!
        /// </returns>
        public List<SyncIndex> GetNextSyncRecords()
        {
            // Wraps the single-record fetch so that callers always get a list, either empty or
            // with exactly one item.
            var idx = GetNextSyncRecord();
            if (idx != null) return new List<SyncIndex>() { idx };
            return new List<SyncIndex>();
        }
        /// <summary>
        /// If you have the ability to only update one time period only and that would be your initial DB build and update then set up jsList
        /// as needed and run it with this.
        /// Generally though you would simply use the code above and directly call "AddOrUpdateEntityItem(EntityType, EntityObject) "
        /// </summary>
        /// <param name="entityName"></param>
        public void SynchronizeAllData(string entityName)
        {
        }

        /// <summary>
        /// this will clean up all the files
        /// </summary>
        public void CleanUpArchives()
        {
            string cacheFolder = Path.Combine(AppSettings.CacheLocation, Settings.FacilityName);
            if (!Directory.Exists(cacheFolder)) Directory.CreateDirectory(cacheFolder);
            // Only .Synced files are deleted, so pending work survives; a file that fails to
            // delete is skipped and tried again on the next cleanup.
            var files = Directory.GetFiles(cacheFolder, "*.Synced");
            foreach (var file in files)
            {
                try
                {
                    File.Delete(file);
                }
                catch
                {

                }
            }
        }

        private Chilkat.SFtp GetFTPConnection()
        {
            // Logging for this method is on only when SFTPLogInformation is set; the file is named
            // per day.
            Logger lgr = new Logger("GetFTPConnection", true, Settings.SFTPLogInformation);
            lgr.LogEvent("Create ChilKat SSH Control");
            Chilkat.Ssh sshControl = new Chilkat.Ssh();
            lgr.LogEvent("Unlocking ChilKat  SSH Control");
            sshControl.UnlockComponent("YOUR-CHILKAT-UNLOCK-CODE");
            lgr.LogEvent("Createing sFTP Control");
            Chilkat.SFtp sftp = new Chilkat.SFtp();
            lgr.LogEvent("Set the Timeout Values");
            // A connect attempt fails after 5 seconds, and the session fails after 10 seconds with
            // no activity.
            sftp.ConnectTimeoutMs = 5000;
            sftp.IdleTimeoutMs = 10000;

            lgr.LogEvent(string.Format("Connecting to {0} via port: {1}",Settings.SFTPAddress, Settings.SFTPPort));
            // Each step is checked in order, connect, then password login, then SFTP init, and
            // throws with the Chilkat error text when it fails.
            bool success = sftp.Connect(Settings.SFTPAddress, Convert.ToInt32(Settings.SFTPPort));
            if (!success)
            {
                lgr.LogError(string.Format("ERROR: {0}", sftp.LastErrorText));
                throw new Exception(string.Format("Could not connect to the SFTP, please check Address and port! Error: \n {0}", sftp.LastErrorText));
            }
            lgr.LogEvent(string.Format("Login to sFTP server with user: {0}", Settings.SFTPUser));
            success = sftp.AuthenticatePw(Settings.SFTPUser, Settings.SFTPPass);
            if (!success)
            {
                lgr.LogError(string.Format("ERROR: {0}", sftp.LastErrorText));
                throw new Exception(string.Format("invalid Login Credinitals for SFTP.  Error: \n{0}", sftp.LastErrorText));
            }
            lgr.LogEvent("initializing SFTP subsystem");
            success = sftp.InitializeSftp();
            if (!success)
            {
                lgr.LogError(string.Format("ERROR: {0}", sftp.LastErrorText));
                throw new Exception(string.Format("Could not initialize SFTP subsystem. Error: \n{0}", sftp.LastErrorText));
            }
            lgr.LogEvent("COMPLETED:  SFTP Connection is ready to use.");
            return sftp;
        }

        private bool SendToMirth(string json)
        {
            // ... Use HttpClient.
            using (HttpClient client = new HttpClient())
            {
                var str = new StringContent(json, Encoding.UTF8, "application/json");
                string cred = string.Format("{0}:{1}", Settings.MirthUserName, Settings.MirthPassword);
                string credin = cred;
                var byteArray = Encoding.ASCII.GetBytes(credin);
                // The credentials are sent as "user:pass" encoded in base64 in a Basic
                // authorization header.
                client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(byteArray));
                
                // The POST blocks on .Result; any status other than 200 throws, including other
                // 2xx codes.
                HttpResponseMessage response = client.PostAsync(new Uri(Settings.MirthLocation), str).Result;
                if(response.StatusCode != HttpStatusCode.OK) throw new Exception(string.Format("Error sending sync record to Mirth ***{0}***", response.ReasonPhrase));
                return true;
            }
        }

        /// <summary>
        /// This gets called independantly from the client OnInterval Routine.  It is Self Controled and should be left alone
        /// </summary>
        /// <param name="runner"></param>
        public void RunMethod(RunnerInfo runner)
        {
        }
        private DateTime GetDateTime(string hl7Datestring)
        {
            string dateString = hl7Datestring;
            DateTime dateTime;
            // Stamps are read as UTC, first with time "yyyyMMddHHmmss" and then as a plain date
            // "yyyyMMdd". If neither format matches, the current UTC time is used instead of
            // throwing.
            bool ok = DateTime.TryParseExact(dateString, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture,
                       System.Globalization.DateTimeStyles.AssumeUniversal, out dateTime);
            if (!ok) ok = DateTime.TryParseExact(dateString, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture,
                       System.Globalization.DateTimeStyles.AssumeUniversal, out dateTime);
            if (!ok) dateTime = DateTime.UtcNow;
            return dateTime;
        }
        /*        HL70123 values:
            ‘A’ amended,'F' finalResults, 
            'W' Wrong(wrong specimen), 
            'X' cannot obtain(results not available), 
            'U' status change no results,
            'R' Not Verified yet, 
            'I' Specimen in Lab, 
             * (
            ’O’ order detail PH addition(v2.5.1 only), 
            ’S’ partial PH addition(v2.5.1 only)
            )
            One of:
            • A Some, but not all, results available NOTE: This is not a valid value in OBX-11.
            • D 	Deletes the OBX Record
            • F Final results; results stored and verified. Can only be changed with a corrected result.
            • I
            Specimen in lab; results pending
            • N Not asked; used to affirmatively document that the observation identified in the OBX was not sought when the universal service ID in OBR-4 was ordered.
            • O Order detail description only (no result)
            • P Preliminary results
            • R Results entered -- not verified
            • S Partial results
            • W Post original as wrong, e.g., transmitted for wrong patient 
         */
        private string GetStatusCode(string code)
        {
            // Maps single-letter HL7 result status codes to report type names; unknown or
            // multi-letter codes become "Other".
            switch (code)
            {
                case "F": return "Final";
                case "P": return "Prelim";
                case "A": return "Amended";
                case "C": return "Corrected";
                case "N": return "NotAsked";
                case "O": return "OrderDetail";
                case "S": return "Partial";
                case "W": return "Wrong";
                case "X": return "CannotObtain";
                case "R": return "NotVerified";
                case "U": return "ChangedToFinal";
                case "I":return "SpecimenInLab";
                default: return "Other";
            }
        }
        /*
         *             //Race
            // • 1002-5 – American Indian or Alaska Native 
            // • 2028-9 – Asian 
            // • 2054-5 – Black or African American 
            // • 2076-8 – Native Hawaiian or Other Pacific Islander 
            // • 2106-3 – White 
               ASKU^Asked but Unknown^HL70052 
               NASK^Not Asked^HL70052
            //Ethnicity
            // • 2135-2 – Hispanic or Latino 
            // • 2186-5 – Not Hispanic or Latino 
               ASKU^Asked but Unknown^HL70189 
               NASK^Not Asked^HL70189
         */
        private void ConvertToHL7(Dictionary<string,object> dict)
        {
            if (dict.ContainsKey("Race"))
            {
                // A non-string value here makes the cast throw; a value not found in the code
                // table is left unchanged.
                string race = (string)dict["Race"];
                if(!string.IsNullOrEmpty(race))
                {
                    var item = HL7Codes.FirstOrDefault(x => x.Catagory == "Race" && x.Value.ToLower() == race.ToLower());
                    // The result is the code table value followed by "^HL70005", for example
                    // "X^HL70005".
                    if (item != null) dict["Race"] = string.Format("{0}^HL70005", item.HL7Value);  //use comopsite
                }
            }
            if (dict.ContainsKey("Ethnicity"))
            {
                string ethnicity = (string)dict["Ethnicity"];
                if (!string.IsNullOrEmpty(ethnicity))
                {
                    var item = HL7Codes.FirstOrDefault(x => x.Catagory == "Ethnicity" && x.Value.ToLower() == ethnicity.ToLower());
                    if (item != null) dict["Ethnicity"] = string.Format("{0}^HL70189", item.HL7Value); //use composite
                }
                }
            //state need to be updated by fips STATE Codes
            SetStateCode(dict, "Patient");
            SetStateCode(dict, "Facility");
            SetStateCode(dict, "Official");
            SetStateCode(dict, "CollectionFacility");
            //county needs to have it's County Codes too
            SetCountyCode(dict, "Patient");
            SetCountyCode(dict, "Facility");
            SetCountyCode(dict, "Official");
            SetCountyCode(dict, "CollectionFacility");
            //now for the Gene Species need some conversions
            if (dict.ContainsKey("GeneSpecies"))
            {
                // This assumes a JSON array; a value of any other type makes the cast throw.
                // Entries are replaced in place, so the dictionary sees the converted values.
                JArray jc = (JArray)dict["GeneSpecies"];
                if (jc != null)
                {
                    for (int x = 0; x < jc.Count; x++)
                    {
                        var item = HL7Codes.FirstOrDefault(t => t.Catagory == "GeneSpecies" && t.Value.ToLower() == jc[x].ToString().ToLower());
                        if (item != null) jc[x] = string.Format("{0}", item.HL7ValueExt); //use composite
                    }
                }
            }


            //"SpecimenSource" : ["oral fluid^HL0070"],	//convert
            //"SpecimenSourceSite": ["secretion-saliva^SCT^Saliva obtained from unspecified structure^^^^^^^^Saliva, Specimen"],	//convert
            //"SpecimenSourceText" : ["saliva specimen"],	//insert from converted value
            if (dict.ContainsKey("SpecimenSource") && dict.ContainsKey("SpecimenSourceSite") && dict.ContainsKey("SpecimenSourceText"))
            {
                JArray jc = (JArray)dict["SpecimenSource"];
                if (jc != null)
                {
                    dict["SpecimenSourceSite"] = new List<string>();
                    dict["SpecimenSourceText"] = new List<string>();
                    for (int x = 0; x < jc.Count; x++)
                    {
                        var item = HL7Codes.FirstOrDefault(t => t.Catagory == "SpecimenSource" && t.Value.ToLower() == jc[x].ToString().ToLower());
                        if (item != null)
                        {
                            jc[x] = string.Format("{0}^{1}",item.Code,item.SPM42); //use composite (SPM4)
                            (dict["SpecimenSourceSite"] as List<string>).Add(string.Format("{0}^{1}",item.SPM1,item.SPM2)); //join fields (SPM8)
                            (dict["SpecimenSourceText"] as List<string>).Add(string.Format("{0}", item.SPM49)); 
                        }
                    }
                }
            }

            //"IcdCodes": ["U07.1^COVID-19, virus identified^ICD-10-CM"],
            if (dict.ContainsKey("IcdCodes"))
            {
                JArray jc = (JArray)dict["IcdCodes"];
                if (jc != null)
                {
                    for (int x = 0; x < jc.Count; x++)
                    {
                        // ICD entries are matched on ICDCodeValue rather than Value, unlike the
                        // other lookups.
                        var item = HL7Codes.FirstOrDefault(t => t.Catagory == "IcdCodes" && t.ICDCodeValue.ToLower() == jc[x].ToString().ToLower());
                        if (item != null) jc[x] = string.Format("{0}", item.HL7ValueExt); //use composite
                    }
                }
            }

            //"TestOrderDateTime": "2021-01-10T18:20:00Z",
            //createLocalDates based on UserLocalTime for hub
            if(dict.ContainsKey("UserLocalTime") && dict["UserLocalTime"] != null)
            {
                // The loop runs over a copy because it adds "<key>Local" entries to the dictionary
                // it reads from.
                foreach (var item in new Dictionary<string, object>(dict))
                {
                    if (item.Value is DateTime)
                    {
                        // Single quotes are stripped from the time zone value before conversion.
                        dict[string.Format("{0}Local", item.Key)] = ((DateTime)item.Value).ToUserTimeZone(dict["UserLocalTime"].ToString().Replace("'", ""));
                    }
                }
            }

        }


        private void SetStateCode(Dictionary<string, object> dict, string entity)
        {
            // The state code is replaced only when the "<entity>StateCode" key already exists; a
            // missing "<entity>State" key then makes the indexer throw.
            if (dict.ContainsKey(string.Format("{0}StateCode", entity)))
            {
                string state = (string)dict[string.Format("{0}State", entity)];
                if (!string.IsNullOrEmpty(state))
                {
                    var item = FIPSCodes.FirstOrDefault(x => x.StateAbbreviation.ToLower() == state.ToLower());
                    if (item != null) dict[string.Format("{0}StateCode", entity)] = item.StateCode;
                }
            }

        }
        private void SetCountyCode(Dictionary<string, object> dict, string entity)
        {
            if (dict.ContainsKey(string.Format("{0}CountyCode", entity)))
            {
                string county = (string)dict[string.Format("{0}County", entity)];
                string state = (string)dict[string.Format("{0}State", entity)];
                if (!string.IsNullOrEmpty(county) && !string.IsNullOrEmpty(state))
                {
                    // A county needs both its state and its county name to match, because county
                    // names repeat across states.
                    var item = FIPSCodes.FirstOrDefault(x => x.StateAbbreviation.ToLower() == state.ToLower() && x.CountyName.ToLower() == county.ToLower());
                    if (item != null) dict[string.Format("{0}CountyCode", entity)] = item.CountyCode;
                }
            }
        }

        public void SynchronizeQueriedData(string entityName, string fieldName, string value)
        {
        }
        #endregion

    }

}
