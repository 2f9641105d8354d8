/*
 * Drives the LimsConnect sync engine end to end against a CoreStandIn HTTP server. Each test
 * writes LimsConnect.Settings.Json beside the test assembly, pointing at a fresh journal folder
 * and at LimsConnectTestClient in this assembly as the plug-in. It then runs
 * Processor.DoSyncProcess through reflection. Tests and the test client share state only through
 * the client's static collections, keyed by client name, so each test uses its own names.
 * Assertions read the journal files, the core's repositories and its outside.log.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ALDANIX.Business;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using LimsConnect;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ALDANIX.Tests
{
    /// <summary>
    /// Test-only client plug-in, loaded by LimsConnect's Processor from this assembly the way it loads
    /// a plug-in DLL (Synchronizers: DLLFileName, Namespace). It hands over the journals queued for its
    /// name and records what the core sends it.
    /// </summary>
    public class LimsConnectTestClient : ISynchronizer
    {
        /// <summary>
        /// Journals waiting to be handed out, per client name; GetNextSyncRecords removes the whole
        /// list, so each batch is given out once.
        /// </summary>
        public static readonly ConcurrentDictionary<string, List<SyncIndex>> Pending = new ConcurrentDictionary<string, List<SyncIndex>>();
        /// <summary>
        /// Every call the core made on any test client, as "name action entity value" lines; it is
        /// never cleared, so assertions must name a specific client.
        /// </summary>
        public static readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();
        /// <summary>
        /// For Offline and Refusing, only the presence of a client name matters; the bool value is
        /// ignored.
        /// </summary>
        public static readonly ConcurrentDictionary<string, bool> Offline = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// A refusing client returns Result false from Add and Update and throws from Delete, so
        /// both failure paths get exercised.
        /// </summary>
        public static readonly ConcurrentDictionary<string, bool> Refusing = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// One counter shared by all instances and advanced with Interlocked, so accepted items get
        /// keys such as LabA-1 and LabB-2 that never repeat within a test run.
        /// </summary>
        static int keys;
        string name;

        public void Setup(string yourKeyName, SyncSettings settings, ICoreConnection aldanix) => name = yourKeyName;
        public List<SyncIndex> GetNextSyncRecords() => Pending.TryRemove(name, out var list) ? list : new List<SyncIndex>();
        public MessageResponse IsOnline => new MessageResponse { Result = !Offline.ContainsKey(name), Message = "switched off" };
        /// <summary>
        /// The entity sent to the core is named "client:key", e.g. LabA:A7 for a journal whose LabA
        /// key is A7; the tests look this name up later.
        /// </summary>
        public object GetALDANIXEntityItemForJournal(SyncIndex journal) => new JObject { ["Name"] = $"{name}:{journal.GetKey(name)}" };
        public MessageResponse AddNewItem(string aldanixEntityName, string itemJson) => Take("Add", aldanixEntityName, itemJson);
        public MessageResponse UpdateItem(string aldanixEntityName, string uniqueId, string itemJson) => Take("Update", aldanixEntityName, itemJson);

        /// <summary>
        /// Records the call before answering. On success the message carries a new client key; when
        /// refusing, Result is false and the message is "refused".
        /// </summary>
        MessageResponse Take(string action, string entity, string itemJson)
        {
            Received.Enqueue($"{name} {action} {entity} {JObject.Parse(itemJson)["Name"]}");
            return Refusing.ContainsKey(name) ? new MessageResponse { Result = false, Message = "refused" }
                : new MessageResponse { Result = true, Message = $"{name}-{Interlocked.Increment(ref keys)}" };
        }

        /// <summary>
        /// Unlike Take, a refusal here throws before anything is recorded, so a failed delete
        /// leaves no entry in Received.
        /// </summary>
        public MessageResponse DeleteItem(string aldanixEntityName, string uniqueId)
        {
            if (Refusing.ContainsKey(name)) throw new Exception("delete refused");
            Received.Enqueue($"{name} Delete {aldanixEntityName} {uniqueId}");
            return new MessageResponse { Result = true };
        }

        public void ProcessingSyncRecord(string clientSyncKey) { }
        public void ArchieveSyncRecord(string clientSyncKey) { }
        public void CleanUpArchives() { }
        public void SynchronizeAllData(string entityName) { }
        public void SynchronizeQueriedData(string entityName, string fieldName, string value) { }
        public void RunMethod(RunnerInfo runner) => Received.Enqueue($"{name} Run {runner.MethodName}");
        public string SupportEmailAddress => "support@127.0.0.1";
        public void Dispose() { }
    }

    public class LimsConnectTests
    {
        static readonly Assembly Lims = typeof(CoreConnector).Assembly;
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

        /// <summary>
        /// Looks up the type and method by name in the LimsConnect assembly with public,
        /// non-public, static and instance binding; target is null for static methods.
        /// </summary>
        static object Call(object target, string type, string method, params object[] args) =>
            Lims.GetType("LimsConnect." + type).GetMethod(method, Any).Invoke(target, args);

        /// <summary>
        /// Passing true lets Activator use a non-public parameterless constructor.
        /// </summary>
        static object NewProcessor() => Activator.CreateInstance(Lims.GetType("LimsConnect.Processor"), true);

        /// <summary>One sync run of a new Processor over LimsConnect.Settings.Json beside the program, as Start Monitoring does it.</summary>
        internal static void SyncOnce() => Call(NewProcessor(), "Processor", "DoSyncProcess");

        static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "limsconnect-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>LimsConnect.Settings.Json beside the program, as a user writes it: core stand-in, its error-mail path, journals under the run folder.</summary>
        static SyncSettings WriteSettings(CoreStandIn core, string journals, params string[] clients)
        {
            var settings = new SyncSettings
            {
                CoreLocation = core.Url, CoreUser = core.User, CorePass = core.Password, JournalLocation = journals,
                SlackHook = core.Url + "/slack", ExtensionServiceEndpoint = core.Url + "/ext", ErrorEmail = "errors@127.0.0.1",
                Synchronizers = clients.Select(c => new SyncClientInfo
                {
                    Name = c, DLLFileName = typeof(LimsConnectTestClient).Assembly.Location, Namespace = typeof(LimsConnectTestClient).FullName
                }).ToList()
            };
            // Written to the application base folder, which is where the Processor reads its
            // settings, so the latest WriteSettings call applies to every later SyncOnce.
            FileCache.DumpToFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LimsConnect.Settings.Json"), settings);
            return settings;
        }

        /// <summary>
        /// The core's record of outbound effects such as outbox mails; returns an empty string when
        /// the file does not exist.
        /// </summary>
        static string Outside(CoreStandIn core)
        {
            var log = Path.Combine(core.DataFolder, "outside.log");
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        [Fact]
        public void SyncCycle_CarriesJournalsFromCoreToClientsAndBack()
        {
            using (var core = new CoreStandIn())
            {
                var journals = NewFolder();
                var settings = WriteSettings(core, journals, "LabA", "LabB", "LabC");
                var connector = new CoreConnector(settings);
                var doe = connector.AddOrUpdateEntityItem("Patient", new { Name = "Doe" });
                // LabC is configured but offline, so it must receive nothing and must keep its
                // journals.
                LimsConnectTestClient.Offline["LabC"] = true;
                // one journal of each priority, handed over highest priority number first
                var batch = new[] { "Reporting", "TestOrder", "Patient", "Physician", "Facility" };
                // Client ids run A5 to A9 in batch order, so Patient gets A7, the id looked up
                // below.
                LimsConnectTestClient.Pending["LabA"] = batch.Select((entity, i) => new SyncIndex
                {
                    ALDANIXEntityName = entity, CrudAction = "Add", ClientSyncId = "A" + (i + 5), Keys = { ["LabA"] = "A" + (i + 5) }
                }).ToList();

                SyncOnce();

                // core -> clients: the core's journal reached the online clients and was archived on the core
                var received = LimsConnectTestClient.Received.ToArray();
                Assert.Contains("LabA Add Patient Doe", received);
                Assert.Contains("LabB Add Patient Doe", received);
                Assert.Single(Directory.GetFiles(Path.Combine(journals, "LabA"), $"200-ALDANIX-Patient.{doe["Key"]}.Synced"));
                Assert.Empty(connector.RetrieveJournalsFromCore(50));
                // The core item's limsKey must now mention the key LabA returned, showing that the
                // client key was written back.
                Assert.Contains("<laba|laba-", (string)connector.GetEntityItem("Patient", (string)doe["Key"])["limsKey"]);

                // client -> core: LabA's journal became a core entity under its key and went on to LabB
                var fromA = connector.GetEntityItemByLimsKey("Patient", "LabA", "A7");
                Assert.Equal("LabA:A7", (string)fromA["name"]);
                // LabA's journal is archived in the ALDANIX folder under priority 500.
                Assert.True(File.Exists(Path.Combine(journals, "ALDANIX", "500-LabA-Patient.A7.Synced")));
                Assert.Contains("LabB Add Patient LabA:A7", received);
                // Nothing is echoed back to LabA, which was the source, and nothing reaches the
                // offline LabC.
                Assert.DoesNotContain(received, r => r.StartsWith("LabC") || r.StartsWith("LabA Add Patient LabA"));

                // the core got LabA's batch in priority order: Facility 300, Physician 400, Patient 500, TestOrder 990, Reporting 995
                var arrived = batch.OrderBy(entity => (DateTime)connector.GetEntityItemByLimsKey(entity, "LabA", "A" + (Array.IndexOf(batch, entity) + 5))["creationDate"]);
                Assert.Equal(Enumerable.Reverse(batch), arrived);

                // the offline client keeps its journals and its support gets the offline mail through the core
                Assert.Equal(6, Directory.GetFiles(Path.Combine(journals, "LabC"), "*.Journal").Length);
                Assert.Contains("OUTBOX SendEmail: OFFLINE Client: [LabC] to support@127.0.0.1 (template SyncOfflineEmail.txt)", Outside(core));
            }
        }

        [Fact]
        public void RefusedJournal_IsKeptForThreeAttemptsThenFiledAsErrorAndReported()
        {
            using (var core = new CoreStandIn())
            {
                var journals = NewFolder();
                var settings = WriteSettings(core, journals, "LabR");
                LimsConnectTestClient.Refusing["LabR"] = true;
                var connector = new CoreConnector(settings);
                var dr = connector.AddOrUpdateEntityItem("Physician", new { Name = "Dr" });
                var processor = NewProcessor();
                var folder = Path.Combine(journals, "LabR");

                // two passes (the journal found, then the empty check) are two attempts
                Call(processor, "Processor", "DoSyncProcess");
                // After a single DoSyncProcess the one kept journal already shows two attempts, so
                // the next run reaches the third.
                Assert.Equal(2, FileCache.LoadFromFile<SyncIndex>(Assert.Single(Directory.GetFiles(folder, "*.Journal"))).SyncAttempts);

                Call(processor, "Processor", "DoSyncProcess");
                Assert.Empty(Directory.GetFiles(folder, "*.Journal"));
                // The .ERROR file keeps the refusal message in LastError, and the core's outbox
                // gets a JournalError mail naming the entity.
                Assert.Contains("refused", FileCache.LoadFromFile<SyncIndex>(Assert.Single(Directory.GetFiles(folder, "*.ERROR"))).LastError);
                Assert.Contains("OUTBOX JournalError: Physician", Outside(core));

                // the same item given up again (after a restart: a notified client counts as offline
                // for two minutes) replaces the .ERROR file
                connector.AddOrUpdateEntityItem("Physician", new { Key = (string)dr["Key"], Name = "Dr No" });
                processor = NewProcessor();
                Call(processor, "Processor", "DoSyncProcess");
                Call(processor, "Processor", "DoSyncProcess");
                Assert.Empty(Directory.GetFiles(folder, "*.Journal"));
                // Exactly one .ERROR file remains and it holds the Update, so the earlier Add
                // error was replaced rather than kept beside it.
                Assert.Equal("Update", FileCache.LoadFromFile<SyncIndex>(Assert.Single(Directory.GetFiles(folder, "*.ERROR"))).CrudAction);
            }
        }

        [Fact]
        public void FailedDelete_StaysForTheNextRunUntilTheClientTakesIt()
        {
            using (var core = new CoreStandIn())
            {
                var journals = NewFolder();
                var settings = WriteSettings(core, journals, "LabD");
                var connector = new CoreConnector(settings);
                var dr = connector.AddOrUpdateEntityItem("Physician", new { Name = "Dr" });
                // The first run delivers the Add to LabD, so the later Delete has a client key to
                // name.
                SyncOnce();
                connector.RemoveEntityItem("Physician", (string)dr["Key"]);
                var folder = Path.Combine(journals, "LabD");

                LimsConnectTestClient.Refusing["LabD"] = true;
                SyncOnce();
                var kept = FileCache.LoadFromFile<SyncIndex>(Assert.Single(Directory.GetFiles(folder, "*.Journal")));
                // A failed delete is kept as a .Journal with CrudAction Delete after two attempts,
                // not filed as an error.
                Assert.Equal(("Delete", 2), (kept.CrudAction, kept.SyncAttempts));

                LimsConnectTestClient.Refusing.TryRemove("LabD", out _);
                SyncOnce();
                Assert.Empty(Directory.GetFiles(folder, "*.Journal"));
                // The delete finally arrives, with a uniqueId starting with labd-.
                Assert.Contains(LimsConnectTestClient.Received, r => r.StartsWith("LabD Delete Physician labd-"));
            }
        }

        [Fact]
        public void Runners_RunOnlyOnTheirOwnClient_AnUnreadableOneIsSkipped()
        {
            using (var core = new CoreStandIn())
            {
                var journals = NewFolder();
                WriteSettings(core, journals, "LabX");
                var folder = Path.Combine(journals, "LabX");
                Directory.CreateDirectory(folder);
                // An empty runner file cannot be read as RunnerInfo; the run must skip it and
                // still handle the other files.
                File.WriteAllText(Path.Combine(folder, "RunMethod_Empty.Runner"), "");
                FileCache.DumpToFile(Path.Combine(folder, "RunMethod_Other.Runner"), new RunnerInfo { ClientName = "LabY", MethodName = "Other" });
                FileCache.DumpToFile(Path.Combine(folder, "RunMethod_Own.Runner"), new RunnerInfo { ClientName = "LabX", MethodName = "Own" });

                SyncOnce();

                // Own may run after SyncOnce returns, so the test waits up to five seconds, then
                // another half second to give a wrongly started Other time to show up.
                Assert.True(SpinWait.SpinUntil(() => LimsConnectTestClient.Received.Contains("LabX Run Own"), 5000));
                Thread.Sleep(500);
                Assert.DoesNotContain("LabX Run Other", LimsConnectTestClient.Received);
                // The pattern matches Other and Own but not Empty; both readable runners are
                // removed, including Other, which never ran.
                Assert.Empty(Directory.GetFiles(folder, "RunMethod_O*.Runner"));
            }
        }

        [Fact]
        public void Journalizer_NamesJournalsByPriorityAndKey_KeepsOnePerTitle_NumbersArchives()
        {
            var journals = NewFolder();
            // Only the constructor's effect is used: the calls below are static (null target) and
            // depend on it having taken JournalLocation.
            Activator.CreateInstance(Lims.GetType("LimsConnect.Journalizer"), new SyncSettings { JournalLocation = journals });
            var journal = new SyncIndex { Priority = 990, SyncFrom = "LabA", ALDANIXEntityName = "TestOrder", Keys = { ["ALDANIX"] = "K1" } };

            // A second save of the same journal returns false because a file with the title
            // 990-LabA-TestOrder.K1 already exists; there is one file per priority, source, entity
            // and key.
            Assert.True((bool)Call(null, "Journalizer", "SaveJournal", "LabA", journal));
            Assert.False((bool)Call(null, "Journalizer", "SaveJournal", "LabA", journal));
            // Archiving the same name twice: the first becomes .Synced and the second gets a
            // counter, .1.Synced, instead of overwriting it. Once the .Journal is archived, saving
            // again succeeds.
            for (int i = 0; i < 2; i++)
            {
                var stored = Assert.Single((List<SyncIndex>)Call(null, "Journalizer", "GetStoredSyncs", "LabA"));
                Assert.Equal(Path.Combine(journals, "LabA", "990-LabA-TestOrder.K1.Journal"), stored.SyncFilePath);
                Call(null, "Journalizer", "ArchiveJournal", stored);
                Call(null, "Journalizer", "SaveJournal", "LabA", journal);
            }
            Assert.True(File.Exists(Path.Combine(journals, "LabA", "990-LabA-TestOrder.K1.Synced")));
            Assert.True(File.Exists(Path.Combine(journals, "LabA", "990-LabA-TestOrder.K1.1.Synced")));
        }

        /// <summary>
        /// Entity and action case are ignored. Update adds one to the entity's base priority
        /// (Sample 700 becomes 701, Result 996 becomes 997), and an unknown entity gets 200.
        /// </summary>
        [Theory]
        [InlineData("Sample", "Add", 700)]
        [InlineData("SAMPLE", "Update", 701)]
        [InlineData("Result", "update", 997)]
        [InlineData("TestOrder", "Add", 990)]
        [InlineData("Facility", "Delete", 300)]
        [InlineData("Unknown", "Add", 200)]
        public void SetPriority_FollowsEntityAndRaisesUpdatesByOne(string entity, string action, int priority)
        {
            var journal = new SyncIndex { ALDANIXEntityName = entity, CrudAction = action };
            Call(NewProcessor(), "Processor", "SetPriority", journal);
            Assert.Equal(priority, journal.Priority);
        }
    }
}
