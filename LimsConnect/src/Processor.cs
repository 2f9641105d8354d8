/*
 * Runs a repeating two-way sync between a central service reached through CoreConnector and client
 * systems loaded at run time as ISynchronizer plugins from the DLLs listed in the settings. Start
 * runs one pass on the caller's thread and then starts a background poller that repeats the pass
 * on a timer. Each pass reloads settings through SpinUp and then loops: it pulls journals from the
 * core into per-client journals, pushes stored journals to each client, pulls client changes into
 * the "ALDANIX" journal, and pushes those to the core. The loop stops when a round finds nothing
 * new or the core stops answering. The shared fields (settings, connector, status logger, the list
 * of notified clients and the online flags) are rebuilt or updated on each pass, so SpinUp must
 * run before anything that writes to SyncStatus.
 */
using ALDANIX.Business;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Encryption;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Request;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace LimsConnect
{
    /// <summary>
    /// Holds the state for one sync service instance; the pass in DoSyncProcess and the background
    /// poller share these fields.
    /// </summary>
    class Processor
    {
        /// <summary>
        /// _settings and _core stay null until SpinUp runs; the Settings and Core properties call
        /// SpinUp on first use.
        /// </summary>
        SyncSettings _settings;
        CoreConnector _core;
        /// <summary>
        /// Assigned only in SpinUp, so any method that logs depends on SpinUp having run first.
        /// </summary>
        StatusLogger SyncStatus;

        /// <summary>
        /// Created by PollProcess; until then Stop does nothing because of the null-conditional
        /// call.
        /// </summary>
        CancellationTokenSource _cancellationTokenSource;
        CancellationToken _cancellationToken;
        string SettingsFileName
        {
            get
            {
                // Resolved against the application base directory in SpinUp.
                return "LimsConnect.Settings.Json";
            }
        }
        /// <summary>
        /// Clients that have been reported offline or failing. An entry blocks further online
        /// checks and error mails for that client until two minutes pass since its Stamp. It is
        /// removed only when IsClientOnLine sees the client back online.
        /// </summary>
        List<OffLineSystems> NotifiedSystems = new List<OffLineSystems>();

        Journalizer Journalize { get; set; }
        /// <summary>
        /// Counts inner sync rounds across passes; SpinUp does not reset it, so cleanup runs once
        /// every six rounds even when each pass has only one round.
        /// </summary>
        int SyncCount { get; set; }

        public Processor()
        {

        }
        /// <summary>
        /// Lazy access: if the connector is missing, SpinUp rebuilds the settings, logger and
        /// connector together, not just the connector.
        /// </summary>
        public CoreConnector Core
        {
            get
            {
                if (_core == null)
                {
                    this.SpinUp();
                }
                return _core;
            }
        }
        public SyncSettings Settings
        {
            get
            {
                if (_settings == null)
                {
                    this.SpinUp();
                }
                return _settings;
            }
        }

        /// <summary>
        /// The first pass runs synchronously, so Start returns only after that pass finishes and
        /// the poller has been started.
        /// </summary>
        public void Start()
        {
            StatusLogger.AddToSlack("LimsConnect is Starting!");
            DoSyncProcess();
            PollProcess();
        }
        /// <summary>
        /// Only the poll loop watches the token. A pass already running finishes normally, and the
        /// loop notices the cancel after its current 30-second sleep.
        /// </summary>
        public void Stop()
        {
            _cancellationTokenSource?.Cancel();
        }


        /// <summary>
        /// Wakes every 30 seconds and runs a pass once enough ticks have passed. Because the pass
        /// runs on the same thread, the time a pass takes adds to the gap before the next tick.
        /// </summary>
        void PollProcess()
        {
            _cancellationTokenSource = new CancellationTokenSource();
            _cancellationToken = _cancellationTokenSource.Token;
            Task.Run(() =>
            {

                int pause = 30000;  // 30 seconds
                int working = 0;
                // Counts 30-second ticks, not seconds. For example, an interval of 5 minutes gives
                // 10 ticks, so a pass runs after every tenth sleep. The interval is read once, so
                // later settings changes do not change the timing. An interval of 0 makes every
                // tick run a pass.
                int pollerInSeconds = this.Settings.SyncIntervalInMinutes * 2;
                while (true)
                {
                    Thread.Sleep(pause);
                    working += 1;
                    if (_cancellationToken.IsCancellationRequested)
                        break;
                    try
                    {
                        // Any exception that escapes a pass is logged and the loop keeps going, so
                        // one bad pass does not stop polling.
                        if (working >= pollerInSeconds)
                        {
                            working = 0;
                            DoSyncProcess();
                        }
                    }
                    catch (Exception error)
                    {
                        LogManager.LogError(error);
                    }
                }

            }, _cancellationToken);
        }
        /// <summary>
        /// CoreOnline is set by CheckCoreConnection and cleared by SpinUp; it decides whether
        /// cleanup and notification processing may call the core. hasBeenNotified makes the
        /// core-offline error and the back-online message each log once per outage.
        /// </summary>
        bool CoreOnline { get; set; } = false;
        bool hasBeenNotified { get; set; } = false;
        #region Primary Processes
        /// <summary>
        /// One full pass. The order inside the loop matters: core journals are distributed before
        /// clients are pushed, and client journals are pulled before the core is pushed, so one
        /// round can carry a change from one client through the core to the others. The loop
        /// repeats while either pull found records.
        /// </summary>
        internal void DoSyncProcess()
        {
            // Reloads the settings file every pass, so edits to it take effect on the next pass;
            // it also replaces the connector and the status logger.
            SpinUp();
            try
            {
                this.Core.ResetLogin();

                SyncStatus.StartNew();
                SyncStatus.LogEvent("Sync Process Started");

                bool foundEntries = true;
                while (foundEntries)
                {
                    try
                    {
                        // If the core is offline, the loop ends without pushing anything.
                        // CoreOnline is then false, so the finally block skips
                        // ProcessNotifications.
                        if (!CheckCoreConnection())
                        {
                            break;
                        }

                        foundEntries = this.RetrieveJournalFromALDANIX();

                        ProcessClientJournals();

                        // The client pull always runs. The loop continues if either the core pull
                        // or the client pull found something.
                        var jfcFound = RetrieveJournalFromClients();
                        if (!foundEntries)
                            foundEntries = jfcFound;

                        ProcessALDANIXJournals();
                    }
                    finally
                    {
                        // Runs even when a round throws. After more than five rounds (the sixth),
                        // and only while the core is reachable, the core and every client run
                        // their cleanup and the counter restarts at zero.
                        SyncCount += 1;
                        if (SyncCount > 5 && CoreOnline)
                        {
                            this.Core.TellCoreToCleanUp();

                            RunCleanUpOnClients();

                            SyncCount = 0;
                        }
                    }
                }
                // Stamp is updated only when the loop ends without an exception.
                this.Settings.Stamp = DateTime.Now;
                SyncStatus.LogEvent($"Finished - {this.Settings.Stamp.ToLongTimeString()}");
            }
            catch (CoreAPIException ex)
            {
                // A core API failure and any other failure both end the pass; they differ only in
                // the log prefix.
                SyncStatus.LogError($"CORE API Error! \n\r {ex.ToString()}", true);
                LogManager.LogError(ex);
            }
            catch (Exception ex)
            {
                SyncStatus.LogError($"Process Failure! \n\r {ex.ToString()}", true);
                LogManager.LogError(ex);
            }
            finally
            {
                // FinishLog always runs, so the status log is closed even after a failure.
                if (this.CoreOnline)
                {
                    this.Core.ProcessNotifications();
                }

                SyncStatus.FinishLog();
            }
        }

        #endregion Primary Processes

        /// <summary>
        /// Loads or creates the settings and builds every collaborator from them. _settings is
        /// assigned before the Settings property is first read, which keeps that getter from
        /// calling SpinUp again. When the file is missing, a default settings object is written so
        /// there is a file to edit.
        /// </summary>
        void SpinUp()
        {
            CoreOnline = false;

            string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SettingsFileName);
            SyncSettings mySettings = new SyncSettings();
            if (File.Exists(settingsPath))
                mySettings = (SyncSettings)FileCache.LoadFromFile<SyncSettings>(settingsPath);
            else
                FileCache.DumpToFile(settingsPath, mySettings);

            // A password containing more than three '!' characters is treated as encoded and
            // replaced in memory with its decoded form; the file on disk is not rewritten here.
            if (mySettings.CorePass.Where(t => t == '!').Count() > 3)
                mySettings.CorePass = TK5Cryptography.DecodeString(mySettings.CorePass);


            _settings = mySettings;
            LogManager.Setup(Settings);

            this.Journalize = new Journalizer(Settings);

            SyncStatus = new StatusLogger("ProcessingNOW.txt", "unknown");

            _core = new CoreConnector(Settings);

            // Each client's journal folder is JournalLocation plus the client name;
            // RunCleanUpOnClients uses the same path.
            this.Settings.Synchronizers.ForEach((syncer) =>
            {
                syncer.JournalFolder = Path.Combine(Settings.JournalLocation, syncer.Name);
            });
        }

        /// <summary>
        /// Asks each online client to clean up its archives, then deletes the "*.Synced" files in
        /// each client's journal folder and in the "ALDANIX" folder. Folders are created first so
        /// GetFiles does not throw. A file that cannot be deleted is skipped and tried again at the
        /// next cleanup.
        /// </summary>
        void RunCleanUpOnClients()
        {
            Settings.Synchronizers.ForEach((clientSyncInfo) =>
            {
                using (ISynchronizer sync = GetSynchronizer(clientSyncInfo.Name))
                {
                    // An offline client is skipped, but its local synced files are still deleted
                    // below.
                    if (IsClientOnLine(clientSyncInfo.Name, sync))
                    {
                        sync.CleanUpArchives();
                    }
                }
                var clientPath = Path.Combine(Settings.JournalLocation, clientSyncInfo.Name);
                if (!Directory.Exists(clientPath))
                    Directory.CreateDirectory(clientPath);
                var aldanixFiles = Directory.GetFiles(clientPath, "*.Synced");
                foreach (var deleteThis in aldanixFiles)
                {
                    try
                    {
                        File.Delete(deleteThis);
                    }
                    catch
                    {

                    }
                }
            });

            //////////////-----------ALDANIX-----------/////////////////
            var aldanixPath = Path.Combine(Settings.JournalLocation, "ALDANIX");
            // The central journal folder uses the fixed name "ALDANIX", the same name used when
            // client journals are saved.
            if (!Directory.Exists(aldanixPath))
                Directory.CreateDirectory(aldanixPath);
            var filesList = Directory.GetFiles(aldanixPath, "*.Synced");
            foreach (var deleteThis in filesList)
            {
                try
                {
                    File.Delete(deleteThis);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Pulls core journals in batches of 50 until a batch comes back empty. Each record is
        /// passed to the client journals before it is archived on the core, so a failure while
        /// distributing leaves the record on the core. Runners are read only once, up to 50; any
        /// that remain are fetched in the next round, which runs because foundEntries is true.
        /// </summary>
        bool RetrieveJournalFromALDANIX()
        {
            this.SyncStatus.LogEvent($"Retrieving journals from [ALDANIX]");
            SyncStatus.LogEvent("{");

            bool foundEntries = false;
            int count = 0;
            while (true)
            {
                var syncRecords = this.Core.RetrieveJournalsFromCore(50);

                if (syncRecords.Count < 1)
                    break;
                count += syncRecords.Count;
                foreach (var syncIndexinfo in syncRecords)
                {
                    foundEntries = true;

                    // Marks the record as coming from the core and resets its attempt count,
                    // because failures are counted per destination.
                    syncIndexinfo.SyncFrom = "ALDANIX";
                    syncIndexinfo.SyncAttempts = 0;
                    Journalizer.DistributeJournal(syncIndexinfo);
                    this.Core.ArchiveJournalFile(syncIndexinfo.ClientSyncId);
                    SyncStatus.LogEvent($".... [{syncIndexinfo.Title}]");
                }
            }
            var runners = Core.RetrieveRunnersFromCore(50);
            foreach (var runner in runners)
            {
                foundEntries = true;
                Journalizer.DistributeRunner(runner);
                Core.ArchiveJournalFile(runner.FromKey);
                SyncStatus.LogEvent($".... RUNNER: [{runner.MethodName}]");
                // The logged total counts journals and runners together.
                count += 1;
            }
            SyncStatus.LogEvent($".... Retrieved {count} journals from [ALDANIX];");
            SyncStatus.LogEvent("}");
            return foundEntries;
        }
        /// <summary>
        /// Loads each client's plugin from its DLL and reads batches of records until the client
        /// returns null, returns an empty batch, or more than 1000 records have been saved. Each
        /// record gets a priority and is saved to the "ALDANIX" journal. An exception from one
        /// client is logged, and if the client gave a support address an error mail goes out; the
        /// other clients are still processed.
        /// </summary>
        bool RetrieveJournalFromClients()
        {
            List<SyncClientInfo> clientsToWatch = this.Settings.Synchronizers;
            var journalFound = false;
            string supportEmail = string.Empty;
            clientsToWatch.ForEach((clientSyncInfo) =>
            {
                try
                {
                    SyncStatus.LogEvent($"Checking [{clientSyncInfo.Name}] for sync information");
                    SyncStatus.LogEvent("{");
                    using (ISynchronizer syncer = (ISynchronizer)Assembly.LoadFrom(clientSyncInfo.DLLFileName).CreateInstance(clientSyncInfo.Namespace))
                    {
                        supportEmail = syncer.SupportEmailAddress;
                        syncer.Setup(clientSyncInfo.Name, this.Settings, Core);
                        int count = 0;
                        while (true)
                        {
                            var results = syncer.GetNextSyncRecords();
                            // A null result means the client's sync file request failed, and the
                            // request is made again on the next pass.
                            if (results == null) // error processing sync file request.
                                break;
                            if (results.Count < 1)
                                break;
                            results.ForEach((journalInfo) =>
                            {
                                if (journalInfo != null)
                                {
                                    // A record counts as found even if saving it fails, but only
                                    // successful saves add to count.
                                    journalFound = true;
                                    journalInfo.SyncFrom = clientSyncInfo.Name;
                                    journalInfo.SyncAttempts = 0;
                                    SetPriority(journalInfo);
                                    if (Journalizer.SaveJournal("ALDANIX", journalInfo))
                                        count++;

                                    SyncStatus.LogEvent($".... [{journalInfo.Title}]");
                                    // The client is told the record was taken whether or not the
                                    // save succeeded.
                                    syncer.ProcessingSyncRecord(journalInfo.ClientSyncId);
                                }
                            });
                            syncer.CleanUpArchives();
                            // Stops a client once more than 1000 records have been saved. For
                            // example, with batches of 300 it stops after the fourth batch at
                            // 1200. Remaining records are read in a later round.
                            if (count > 1000)
                                break;
                        }

                        SyncStatus.LogEvent($".... Retrieved {count} journals from [{clientSyncInfo.Name}]");
                    }
                }
                catch (Exception ex)
                {
                    var warning = $"There was an error gathering journals from {clientSyncInfo.Name}:";
                    SyncStatus.LogEvent(warning);
                    SyncStatus.LogError(ex.ToString(), true);
                    if (!string.IsNullOrEmpty(supportEmail))
                        NotifyClientOfError(clientSyncInfo.Name, $"{warning} \n\r {ex.ToString()}", supportEmail);
                }
                SyncStatus.LogEvent("}");
            });
            return journalFound;
        }
        /// <summary>
        /// Sets a number from the entity name, ignoring case; names not listed get 200. An update
        /// adds one, so an updated SAMPLE gets 701 and a new one 700. A null entity name or
        /// CrudAction throws, and the caller's per-client catch handles it.
        /// </summary>
        void SetPriority(SyncIndex journal)
        {
            switch (journal.ALDANIXEntityName.ToUpper())
            {
                case "JOB":
                    journal.Priority = 400;
                    break;
                case "SAMPLE":
                    journal.Priority = 700;
                    break;
                case "SAMPLETESTRESULT":
                    journal.Priority = 900;
                    break;
                case "LOCATION":
                    journal.Priority = 300;
                    break;
                case "ANALYTE":
                    journal.Priority = 200;
                    break;
                case "COMMENT":
                    journal.Priority = 900;
                    break;
                case "DRUG":
                    journal.Priority = 200;
                    break;
                case "FACILITY":
                    journal.Priority = 300;
                    break;
                case "ICDCODE":
                    journal.Priority = 200;
                    break;
                case "INSURANCEPROVIDER":
                    journal.Priority = 300;
                    break;
                case "LABCONTACT":
                    journal.Priority = 200;
                    break;
                case "PATIENTINSURANCE":
                    journal.Priority = 800;
                    break;
                case "PATIENT":
                    journal.Priority = 500;
                    break;
                case "PHYSICIAN":
                    journal.Priority = 400;
                    break;
                case "REPORTING":
                    journal.Priority = 995;
                    break;
                case "TESTORDER":
                    journal.Priority = 990;
                    break;
                case "TESTPROFILE":
                    journal.Priority = 400;
                    break;
                case "TEST":
                    journal.Priority = 200;
                    break;
                case "RESULT":
                    journal.Priority = 996;
                    break;
                default:
                    journal.Priority = 200;
                    break;
            }

            //				Update - will Increase Priority.

            if (journal.CrudAction.ToUpper() == "UPDATE")
                journal.Priority += 1;

        }


        /// <summary>
        /// Pushes journals gathered from clients to the core. Pending key pairings are retried
        /// first, then each stored journal is checked against the client it came from.
        /// </summary>
        void ProcessALDANIXJournals()
        {
            SyncStatus.LogEvent("");
            DoIndexerSyncs();
            var items = Journalizer.GetStoredSyncs("ALDANIX");
            if (items.Count < 1)
                return;

            SyncStatus.LogEvent($"[ALDANIX] Processing {items.Count} syncs");
            SyncStatus.LogEvent("{");
            if (!CheckCoreConnection())
            {
                SyncStatus.LogEvent("....Core Offline");
                SyncStatus.LogEvent("}");
                return;
            }
            // A journal whose source client is offline is skipped and stays stored for the next
            // round.
            foreach (SyncIndex item in items)
            {
                using (ISynchronizer sync = GetSynchronizer(item.SyncFrom))
                {
                    try
                    {
                        if (!IsClientOnLine(item.SyncFrom, sync))
                            continue;
                        string clientKey = item.GetKey(item.SyncFrom);
                        SyncStatus.LogEvent($".... Retrieving {item.ALDANIXEntityName} ({clientKey}) from {item.SyncFrom}...");
                        // The entity is read from the source client. A null result still archives
                        // the journal, so the change is dropped rather than retried.
                        object aldanixItem = sync.GetALDANIXEntityItemForJournal(item);
                        if (aldanixItem != null)
                        {
                            SyncStatus.LogEvent("........ Object Retrieved, sync'ing to [ALDANIX]");
                            // The round trip through JObject copies the journal's matching
                            // properties into a new SyncRecord.
                            var record = ((JToken)JObject.FromObject(item)).ToObject<SyncRecord>();
                            record.EntityObject = JObject.FromObject(aldanixItem);
                            var key = Core.SyncEntityItem(record);
                            // An empty key or one starting with "Error" is logged as a failure,
                            // but execution still reaches the archive lines below, so that journal
                            // is not retried.
                            if (string.IsNullOrEmpty(key))
                            {
                                SyncStatus.LogEvent("........ FAILED - Unknown reason [ALDANIX] did not return a Key;");
                            }
                            else if (key.StartsWith("Error"))
                            {
                                SyncStatus.LogEvent($"........ FAILED - [ALDANIX] Reported: {key}");
                            }
                            else
                            {
                                SyncStatus.LogEvent($"........ Completed - {item.ALDANIXEntityName} item: {key} is synced with {item.SyncFrom} itemId: {clientKey};");
                                // The core key is stored under "ALDANIX" before the journal is
                                // sent to the other clients; ProcessClientJournal later uses that
                                // key to fetch the core item.
                                item.SetKey("ALDANIX", key);
                                Journalizer.DistributeJournalToOtherClients(item);

                            }
                        }
                        else
                        {
                            SyncStatus.LogEvent($".... FAILED or CANCELED! , object not Found in {item.SyncFrom}!  Removing journal;");
                        }
                        Journalizer.ArchiveJournal(item);
                        sync.ArchieveSyncRecord(item.ClientSyncId);
                    }
                    catch (CoreAPIException ex)
                    {
                        SyncStatus.LogEvent($".... CORE ERROR: {item.Title} - {ex.Message}");
                        SyncStatus.LogError(ex.ToString(), true);
                        this.Core.ResetLogin();
                        LogManager.LogError(ex);
                        // A core API error stops the remaining items for this round; they stay
                        // stored and are tried again later.
                        break;
                    }
                    catch (Exception ex)
                    {
                        SyncStatus.LogEvent($".... ERROR: {item.Title} - {ex.Message}");
                        SyncStatus.LogError(ex.ToString(), true);
                        this.Core.ResetLogin();

                        // Any other error skips only this item. It is not archived, so it is tried
                        // again in the next round.
                        continue;
                    }
                }
            }
            SyncStatus.LogEvent("}");
        }



        #region Synchronizer Creator

        /// <summary>
        /// Matches the client name ignoring case and returns a new plugin instance each call;
        /// callers must dispose it. An unknown name leaves syncInfo null and throws a
        /// NullReferenceException.
        /// </summary>
        ISynchronizer GetSynchronizer(string name)
        {
            var syncInfo = Settings.Synchronizers.FirstOrDefault(x => x.Name.ToLower() == name.ToLower());
            var sync = (ISynchronizer)Assembly.LoadFrom(syncInfo.DLLFileName).CreateInstance(syncInfo.Namespace);
            sync.Setup(name, this.Settings, Core);
            return sync;
        }
        #endregion Synchronizer Creator

        #region Process Client Journals

        /// <summary>
        /// For each client, runs its stored runners first and then applies the stored journals from
        /// the core. Returning from the lambda skips only the current client. When the client is
        /// offline, its journals remain for a later round.
        /// </summary>
        void ProcessClientJournals()
        {
            Settings.Synchronizers.ForEach((clientSyncInfo) =>
            {
                SyncStatus.LogEvent("");
                var foundRunners = Journalizer.GetMethodRunners(clientSyncInfo.Name);
                foreach (var runner in foundRunners)
                {
                    SyncStatus.LogEvent($"[{clientSyncInfo.Name}] Processing RUNNER! {runner.MethodName} ");
                    // A runner stored under another client's journal is archived without running.
                    if (runner.ClientName != clientSyncInfo.Name)
                    {
                        // was in a different journal, for other Clients!
                        // - remove it before next push.
                        Journalizer.ArchiveRunner(runner);
                        continue;
                    }
                    // RunMethod starts the run in the background, so the runner is archived here
                    // without waiting for it to finish.
                    RunMethod(clientSyncInfo, runner);
                    Journalizer.ArchiveRunner(runner);


                }

                var items = Journalizer.GetStoredSyncs(clientSyncInfo.Name);
                if (items.Count < 1)
                {
                    SyncStatus.LogEvent($"[{clientSyncInfo.Name}] no journals from ALDANIX to process.");
                    return;
                }

                SyncStatus.LogEvent($"[{clientSyncInfo.Name}] Processing {items.Count} syncs");
                SyncStatus.LogEvent("{");
                using (ISynchronizer syncClient = GetSynchronizer(clientSyncInfo.Name))
                {
                    if (IsClientOnLine(clientSyncInfo.Name, syncClient))
                    {
                        foreach (var journal in items)
                        {
                            // A delete journal is archived only if the delete succeeded. On failure,
                            // ProcessDeleteFromClientJournal has already rewritten or error-filed
                            // it.
                            if (journal.CrudAction.ToLower() == "delete")
                            {
                                // A delete that fails stays unarchived;
                                // ProcessDeleteFromClientJournal has already rewritten it or filed
                                // it as an error.
                                if (ProcessDeleteFromClientJournal(clientSyncInfo, syncClient, journal))
                                    Journalizer.ArchiveJournal(journal);
                            }
                            else
                            {

                                // A journal is archived only on success; on failure
                                // ProcessClientJournal has already saved the increased attempt
                                // count.
                                bool processed = ProcessClientJournal(clientSyncInfo, syncClient, journal);
                                if (processed)
                                    Journalizer.ArchiveJournal(journal);
                            }
                        }
                    }
                    else
                        SyncStatus.LogEvent($"OFFLINE: {clientSyncInfo.Name} is not online!");
                }
                SyncStatus.LogEvent("}");
            });
        }
        /// <summary>
        /// Runs the runner on a thread-pool task that is never awaited, so the pass continues
        /// immediately. The task creates and disposes its own plugin instance. If the client is
        /// offline, the method is not run and the task still returns true. On an exception, the
        /// error text is stored in Results, the runner is archived, and the client is notified.
        /// </summary>
        void RunMethod(SyncClientInfo clientSyncInfo, RunnerInfo runner)
        {

            Func<string, RunnerInfo, bool> action = (clientName, runInfo) =>
            {
                using (ISynchronizer client = GetSynchronizer(clientName))
                {
                    try
                    {

                        if (IsClientOnLine(clientName, client))
                        {
                            client.RunMethod(runInfo);
                            Journalizer.ArchiveRunner(runInfo);
                        }
                        return true;
                    }
                    catch (Exception ex)
                    {
                        runInfo.Results = $"ERROR! {ex.ToString()}";
                        Journalizer.ArchiveRunner(runInfo);
                        NotifyClientOfError(clientName, $"Error trying to Run the Method!  The Runner \"{runInfo.MethodName}\": \n\r{ex.ToString()}", client.SupportEmailAddress);
                        return false;
                    }
                }
            };
            Task<bool> test = Task.Run(() => action(clientSyncInfo.Name, runner));
        }


        /// <summary>
        /// Throttles error mail per client. If the client is already listed and its entry is less
        /// than two minutes old, nothing is sent; otherwise that entry's Stamp is refreshed, a mail
        /// is sent through the core, and a new entry is added. Because IsClientOnLine reads the
        /// same list, an error also pauses online checks for that client for two minutes.
        /// </summary>
        void NotifyClientOfError(string clientName, string message, string emailAddress)
        {
            var found = NotifiedSystems.FirstOrDefault(x => x.Name == clientName);
            if (found != null)
            {
                if (!found.ReadyToCheckAgain)
                    return;
                found.Stamp = DateTime.Now;
            }
            SyncStatus.LogError($".... {message}", true);
            JObject body = new JObject();
            body.Add("fromsystem", "ALDANIX");
            body.Add("tosystem", clientName);
            body.Add("logtostring", message);
            EmailSendRequest request = new EmailSendRequest();
            request.Subject = "ALDANIX: Issue on Synchronization";
            request.ToEmail = emailAddress;
            request.Template = "SyncOfflineEmail.txt";
            request.Parameters = body.ToObject<Dictionary<string,object>>();
            Core.SendEmail(request);
            NotifiedSystems.Add(OffLineSystems.Add(clientName));
        }

        /// <summary>
        /// Reports whether a client can be used. It has four outcomes. A listed client whose entry
        /// is under two minutes old returns false without being checked. A client that is offline
        /// and not yet listed is logged, mailed and added to the list. An offline client that is
        /// already listed is only logged, since its Stamp was just refreshed. A listed client that
        /// is back online gets a back-online mail and is removed from the list.
        /// </summary>
        bool IsClientOnLine(string clientName, ISynchronizer sync)
        {
            var found = NotifiedSystems.FirstOrDefault(x => x.Name == clientName);
            if (found != null)
            {
                if (!found.ReadyToCheckAgain)
                    return false;
                found.Stamp = DateTime.Now;
            }

            var online = sync.IsOnline;
            if (!online.Result) // offline!  send email.
            {
                var message = $"[{clientName}] is OFFLINE!  Error: {online.Message})";
                if (found != null)
                {
                    message = $"Client has already been Notified - {message} ";
                    SyncStatus.LogEvent($".... {message}");
                }
                else
                {
                    SyncStatus.LogError($".... {message}", true);
                    JObject body = new JObject();
                    body.Add("fromsystem", "ALDANIX");
                    body.Add("tosystem", clientName);
                    body.Add("logtostring", message);
                    EmailSendRequest request = new EmailSendRequest();
                    request.Subject = $"OFFLINE Client: [{clientName}]";
                    request.ToEmail = sync.SupportEmailAddress;
                    request.Template = "SyncOfflineEmail.txt";
                    request.Parameters = body.ToObject<Dictionary<string, object>>();
                    Core.SendEmail(request);
                    NotifiedSystems.Add(OffLineSystems.Add(clientName));
                }
                return false;
            }
            else
            {
                if (found != null)
                {
                    // Minutes since the first notice. For example, a StartedStamp 47 minutes ago
                    // reports "offline for 47 minutes".
                    int offTime = (int)(DateTime.Now - found.StartedStamp).Duration().TotalMinutes;
                    var message = $"[{clientName}] was offline for {offTime} minutes.  [{clientName}] is now back ONLINE.";
                    SyncStatus.LogEvent($".... {message}", true);
                    JObject body = new JObject();
                    body.Add("fromsystem", "ALDANIX");
                    body.Add("tosystem", clientName);
                    body.Add("logtostring", message);
                    EmailSendRequest request = new EmailSendRequest();
                    request.Subject = $"ONLINE Client: [{clientName}] is Back";
                    request.ToEmail = sync.SupportEmailAddress;
                    request.Template = "SyncOnlineEmail.txt";
                    request.Parameters = body.ToObject<Dictionary<string, object>>();
                    Core.SendEmail(request);
                    NotifiedSystems.Remove(found);
                }
                return true;
            }
        }
        /// <summary>
        /// Deletes the item on the client using the client key stored in the journal. If there is
        /// no key, there is nothing to delete and true is returned, so the journal is archived. On
        /// failure the attempt count rises: the third failure, or an immediate jump to 5 for the
        /// specimen-id error message, moves the journal to an error file. Before that, the journal
        /// is rewritten in place so it is retried. No mail is sent on this path.
        /// </summary>
        bool ProcessDeleteFromClientJournal(SyncClientInfo clientInfo, ISynchronizer client, SyncIndex journal)
        {
            var logEntry = $"{journal.Title}";
            SyncStatus.LogEvent($".... {logEntry}");

            try
            {
                journal.SyncTo = clientInfo.Name;
                string clientKey = journal.GetKey(clientInfo.Name);
                if (!string.IsNullOrEmpty(clientKey))
                    client.DeleteItem(journal.ALDANIXEntityName, clientKey);
                return true;
            }
            catch (Exception ex)
            {
                SyncStatus.LogEvent($".... There was an ERROR syncing the client [{clientInfo.Name}] :");
                SyncStatus.LogError(ex.ToString(), true);
                journal.LastError = ex.ToString();
                journal.SyncAttempts += 1;
                if (ex.Message.StartsWith("Lims Reported Error: ERROR: Specimen Id"))
                {
                    journal.SyncAttempts = 5;
                }
                if (journal.SyncAttempts > 2)
                {
                    SendErrorJournal(journal);
                }
                else
                {
                    FileCache.DumpToFile(journal.SyncFilePath, journal);
                }
                return false;
            }
        }
        /// <summary>
        /// Fetches the current item from the core by its "ALDANIX" key. It adds the item to the
        /// client when the core holds no key for this client, and updates it otherwise. The message
        /// returned on success is taken as the client's key and sent back to the core. Failures
        /// follow the same attempt rules as deletes; on the third failure the client is also
        /// notified.
        /// </summary>
        bool ProcessClientJournal(SyncClientInfo clientInfo, ISynchronizer client, SyncIndex journal)
        {
            var logEntry = $"{journal.Title}";
            try
            {
                string json = Core.GetEntityItemJson(journal.ALDANIXEntityName, journal.GetKey("ALDANIX"));
                // A missing core item is thrown as an exception so it goes through the same
                // attempt counting as any other failure.
                if (string.IsNullOrEmpty(json))
                {
                    var message = $"ERROR!The Entity item[{journal.ALDANIXEntityName}].{journal.GetKey("ALDANIX")} does NOT exist in ALDANIX!";
                    SyncStatus.LogEvent($".... {message}");
                    throw new Exception(message);
                }
                JObject aldanixEntityObject = JObject.Parse(json);
                journal.SyncTo = clientInfo.Name;
                string clientKey = GetClientKeyFromJObject(aldanixEntityObject, clientInfo.Name);
                MessageResponse results = new MessageResponse();
                if (string.IsNullOrEmpty(clientKey))
                {
                    SyncStatus.LogEvent($".... ADD record from {journal.ALDANIXEntityName}.{journal.Keys["ALDANIX"]} for {clientInfo.Name};");
                    results = client.AddNewItem(journal.ALDANIXEntityName, aldanixEntityObject.ToString());
                }
                else
                {
                    SyncStatus.LogEvent($".... UPDATE record from {journal.ALDANIXEntityName}.{journal.Keys["ALDANIX"]} for {clientInfo.Name};");
                    results = client.UpdateItem(journal.ALDANIXEntityName, clientKey, aldanixEntityObject.ToString());
                }
                if (!results.Result)
                {
                    if (!string.IsNullOrEmpty(results.Message))
                        throw new Exception(results.Message);
                }

                clientKey = results.Message;
                if (!string.IsNullOrEmpty(clientKey))
                {
                    EntityItemKeyInfo keyInfo = new EntityItemKeyInfo
                    {
                        ClientKey = clientKey,
                        ClientName = clientInfo.Name,
                        EntityName = journal.ALDANIXEntityName,
                        ALDANIXKey = (string)journal.GetKey("ALDANIX")
                    };
                    SyncStatus.LogEvent($"........ Returned \"{clientKey}\" for the client key - Syncing with ALDANIX");
                    // Records the pairing between the core key and the client key; if the core
                    // call fails, the pairing is queued for DoIndexerSyncs.
                    UpdateLimsKeyInformation(keyInfo);
                    SyncStatus.LogEvent($"........ Completed - {keyInfo.EntityName} item: {keyInfo.ALDANIXKey} is synced with {keyInfo.ClientName} itemId: {keyInfo.ClientKey};");
                }
                else
                {
                    SyncStatus.LogEvent("........ Completed, no client key returned;");
                }

                return true;
            }
            catch (Exception ex)
            {
                SyncStatus.LogEvent($"........ FAILED: There was an ERROR syncing the client [{clientInfo.Name}] :");
                SyncStatus.LogError(ex.ToString(), true);
                journal.LastError = ex.ToString();
                journal.SyncAttempts += 1;
                if (ex.Message.Contains("ERROR: Specimen Id: the value is not"))
                {
                    journal.SyncAttempts = 5;
                }
                if (journal.SyncAttempts > 2)
                {
                    SendErrorJournal(journal);
                    NotifyClientOfError(clientInfo.Name, $"Error trying to Sync the journal \"{logEntry}\": \n\r{ex.ToString()}", client.SupportEmailAddress);
                }
                else
                {
                    FileCache.DumpToFile(journal.SyncFilePath, journal);
                }
                return false;
            }
        }
        /// <summary>
        /// Reads the client key from the core item's "LimsKey", a '*'-separated list of
        /// "&lt;Client|key&gt;" segments, matching the client name without regard to case. For
        /// example, "&lt;LabA|123&gt;*&lt;LabB|X9&gt;" with client "LabB" finds "&lt;LabB|X9&gt;",
        /// splits it at '|' to get "X9&gt;", and removes '&gt;' to give "X9". A missing LimsKey
        /// property throws, and ProcessClientJournal counts that as a failure.
        /// </summary>
        string GetClientKeyFromJObject(JObject item, string clientName)
        {
            var keyPortion = $"<{clientName}|".ToLower();
            var key = item["LimsKey"].ToString();
            if (string.IsNullOrEmpty(key))
                return "";
            if (key.ToLower().Contains(keyPortion))
            {
                var keys = key.Split('*');
                var sbKey = keys.FirstOrDefault(x => x.StartsWith(keyPortion, StringComparison.OrdinalIgnoreCase));
                var sbRealKey = sbKey.Split('|');
                var myKey = sbRealKey[1].Replace(">", "");
                return myKey;
            }
            else
                return "";
        }
        /// <summary>
        /// Any failure saves the pairing as an indexer file in the "ALDANIX" journal;
        /// DoIndexerSyncs retries it at the start of the next core push.
        /// </summary>
        void UpdateLimsKeyInformation(EntityItemKeyInfo keyInfo)
        {
            try
            {
                Core.UpdateItemKeys(keyInfo);
            }
            catch (Exception)
            {
                Journalizer.SaveKeyIndexer("ALDANIX", keyInfo);
            }
        }
        /// <summary>
        /// Writes the journal to a ".ERROR" file next to its journal file, deletes the original so
        /// it is not retried, and reports it to the core. If the report fails or any step throws,
        /// the catch rewrites the error file so the journal is kept on disk. On Windows, an
        /// existing error file is decrypted before it is overwritten.
        /// </summary>
        void SendErrorJournal(SyncIndex journal)
        {
            string errorFile = Path.ChangeExtension(journal.SyncFilePath, ".ERROR");
            try
            {
                if (File.Exists(errorFile) && Environment.OSVersion.Platform == PlatformID.Win32NT) // no file encryption off Windows
                {
                    File.Decrypt(errorFile);
                }
                FileCache.DumpToFile(errorFile, journal);
                File.Delete(journal.SyncFilePath);
                bool sent = Core.SendJournalError(journal);
                if (!sent)
                    throw new Exception("Will change local file then, this should goto the Catch below.");
                File.Delete(journal.SyncFilePath);
            }
            catch
            {
                if (File.Exists(errorFile) && Environment.OSVersion.Platform == PlatformID.Win32NT) // no file encryption off Windows
                    File.Decrypt(errorFile);
                FileCache.DumpToFile(errorFile, journal);
            }
        }

        /// <summary>
        /// Tracks one notified client: StartedStamp is when it was first listed and is used for the
        /// offline duration; Stamp is the last check or mail.
        /// </summary>
        private class OffLineSystems
        {
            public string Name { get; set; }
            public DateTime Stamp { get; set; }
            public DateTime StartedStamp { get; set; }
            /// <summary>
            /// True once more than two minutes have passed since Stamp.
            /// </summary>
            public bool ReadyToCheckAgain { get
                {
                    return this.Stamp.AddMinutes(2) < DateTime.Now;
                } }
            public static OffLineSystems Add(string systemName)
            {
                return new OffLineSystems
                {
                    StartedStamp = DateTime.Now,
                    Stamp = DateTime.Now,
                    Name = systemName
                };
            }
        }
        #endregion Process Client Journals


        #region ALDANIX Journals
        /// <summary>
        /// Retries key pairings that could not be sent earlier. An indexer file is deleted only
        /// when the core confirms the update; errors are ignored, so the file stays for the next
        /// pass.
        /// </summary>
        void DoIndexerSyncs()
        {
            var indexers = Journalizer.GetIndexerSyncs("ALDANIX");
            if (indexers.Count < 1)
                return;

            foreach (var indexer in indexers)
            {
                SyncStatus.LogEvent($".... INDEXERS for [ALDANIX] = {indexer.EntityName}.{indexer.ALDANIXKey} == <{indexer.ClientName}|{indexer.ClientKey}>");
                try
                {
                    var updated = this.Core.UpdateItemKeys(indexer);
                    if (updated)
                        File.Delete(indexer.SyncFileLocation);
                }
                catch { }
            }
        }

        #endregion End Region "[ALDANIX]" Journals


        /// <summary>
        /// Any exception from CoreIsReady counts as offline. hasBeenNotified makes the offline
        /// error log once per outage and the back-online message log once when the core returns.
        /// </summary>
        bool CheckCoreConnection()
        {
            try
            {
                Core.CoreIsReady();
                if (hasBeenNotified)
                    SyncStatus.LogEvent("Core is back Online!", true);
                CoreOnline = true;
                hasBeenNotified = false;
                return true;
            }
            catch (Exception ex)
            {
                CoreOnline = false;
                if (!hasBeenNotified)
                {
                    SyncStatus.LogError($"CORE OFFLINE!  CheckCoreConnection Reported an Error: \n\r {ex.ToString()}", true);
                    hasBeenNotified = true;
                }
                return false;
            }
        }
    }
}
