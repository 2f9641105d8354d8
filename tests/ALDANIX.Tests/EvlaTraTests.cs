/*
 * Runs the EvlaTra plug-in end to end against a LIMS `Server` backed by a per-test database file,
 * with a `CoreStandIn` on the other side. Each test seeds LIMS rows or core repository files,
 * queues change rows in ALDANIX_SYNC, then either runs a full sync pass through LimsConnect or
 * calls the plug-in's own methods. Afterwards it reads the core's JSON repository files and
 * queries the LIMS tables. The LIMS settings file is written once for the process, so every test's
 * server must bind the same address, which is set before any test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ALDANIX.Business.Enums;
using ALDANIX.EvlaTra;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrecisionLims;
using Xunit;

namespace ALDANIX.Tests
{
    /// <summary>
    /// The EvlaTra plug-in against the Precision LIMS stand-in (stubs/PrecisionLims). The plug-in reads its
    /// settings once per process, so the LIMS stand-in keeps one address; each test gets a fresh database.
    /// </summary>
    public class EvlaTraTests : IDisposable
    {
        /// <summary>
        /// Static, so the port probe and the settings file run once per process; every `Server`
        /// this class starts binds this same URL, matching what the plug-in read.
        /// </summary>
        static readonly string LimsUrl = WriteLimsSettings();
        /// <summary>
        /// xunit builds a new instance per test, so each test gets its own folder and with it its
        /// own lims.db.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "evlatra-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Not readonly: the online test disposes the server and puts a new one in its place.
        /// </summary>
        Server lims;

        public EvlaTraTests()
        {
            Directory.CreateDirectory(folder);
            lims = StartLims();
        }

        public void Dispose()
        {
            // Null-conditional because the online test sets the field to null between stopping and
            // restarting the server; a failed assert there would leave it null.
            lims?.Dispose();
        }

        static string WriteLimsSettings()
        {
            // Binding port 0 makes the OS pick a free port; the listener is stopped again so that
            // `Server` can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
            // Written beside the test assembly. The password goes in encoded by TK5Cryptography,
            // and the read and write locations both point at GenericServices on the same address.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ALDANIX.Precision.Settings.Json"), JsonConvert.SerializeObject(new
            {
                LimsUser = "lims",
                LimsPass = ALDANIX.Business.Encryption.TK5Cryptography.EncodeString("lims-pass"),
                ReadConnectionString = url + "GenericServices",
                WriteServiceLocation = url + "GenericServices",
                SupportEmailAddress = "support@127.0.0.1"
            }));
            return url;
        }

        /// <summary>
        /// Each call opens the same lims.db in this test's folder, so a restarted server still
        /// holds the rows written before it stopped.
        /// </summary>
        Server StartLims() => new Server(LimsUrl, Path.Combine(folder, "lims.db"), "lims", "lims-pass");

        /// <summary>
        /// Builds the plug-in directly, without LimsConnect, using default SyncSettings. The core
        /// connection stays null for tests that only talk to the LIMS.
        /// </summary>
        static DataSynchronizer Plugin(ALDANIX.Business.DataSynchronization.ICoreConnection core = null)
        {
            var plugin = new DataSynchronizer();
            plugin.Setup("EvlaTra", new ALDANIX.Business.Settings.SyncSettings(), core);
            return plugin;
        }

        /// <summary>One sync run of LimsConnect's Processor, with EvlaTra in its Synchronizers.</summary>
        void RunLimsConnect(CoreStandIn core)
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            // Rewritten for every run because each CoreStandIn has a new URL. The journal and
            // cache go under this test's folder, the hook URLs point back at the core with posting
            // off, and EvlaTra is the only synchronizer, loaded from the DLL beside the tests.
            File.WriteAllText(Path.Combine(dir, "LimsConnect.Settings.Json"), JsonConvert.SerializeObject(new
            {
                CoreLocation = core.Url, CoreUser = core.User, CorePass = core.Password,
                JournalLocation = Path.Combine(folder, "Journal"), CacheLocation = folder,
                ExtensionServiceEndpoint = core.Url + "/ext", SlackHook = core.Url + "/slack", SlackPostable = false,
                Synchronizers = new[] { new { Name = "EvlaTra", DLLFileName = Path.Combine(dir, "ALDANIX.EvlaTra.dll"), Namespace = "ALDANIX.EvlaTra.DataSynchronizer" } }
            }));
            LimsConnectTests.SyncOnce();
        }

        static JObject[] Repo(CoreStandIn core, string name)
        {
            // A missing file gives an empty array, so `Assert.Single` reports a count of zero
            // instead of throwing file-not-found.
            var file = Path.Combine(core.DataFolder, name + ".json");
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)).Cast<JObject>().ToArray() : new JObject[0];
        }

        /// <summary>
        /// Queues one 'Pending' 'Add' row. RECORD_ID is stored as text and STAMP in local time.
        /// </summary>
        void Pending(string table, int recordId) =>
            lims.Execute("Insert Into ALDANIX_SYNC (TABLE_NAME, RECORD_ID, ACTION, STAMP, STATUS) Values (?, ?, 'Add', ?, 'Pending')", table, recordId.ToString(), DateTime.Now);

        void SeedOrder()
        {
            // ORIGREC values 1 to 8 are unique across tables. Links run by business ids: C1 ties
            // client, contact and patient together, P3 ties patient and insurance, and F6 ties the
            // order to its medications, tasks and containers.
            lims.Execute("Insert Into RASCLIENTS (ORIGREC, RASCLIENTID, COMPNAME) Values (1, 'C1', 'Clinic One')");
            lims.Execute("Insert Into RASCLIENTCONTACTS (ORIGREC, RASCLIENTID, CONTACTID, FULLNAME, CONTACTTYPE) Values (2, 'C1', 'DR1', 'Dr One', 'Clinician')");
            lims.Execute("Insert Into PATIENTS (ORIGREC, PID, RASCLIENTID, FIRST_NAME, LAST_NAME, BIRTHDATE) Values (3, 'P3', 'C1', 'Ann', 'Lee', '1980-05-01')");
            lims.Execute("Insert Into OBDELIO_PROVIDERS (ORIGREC, NAME) Values (4, 'Acme Health')");
            lims.Execute("Insert Into PATIENT_INSURANCE (ORIGREC, PID, NAME, TYPE, POLICYNO) Values (5, 'P3', 'Acme Health', 'Primary', 'POL1')");
            // INSURER holds '5', the ORIGREC of the PATIENT_INSURANCE row, not the insurer's name.
            lims.Execute("Insert Into CENTRALRECEIVING (ORIGREC, FOLDERNO, ORDERFILLERNUMBER, PID, RASCLIENTID, CONTACTID, INSURER, SUBMITTING_SYSTEM, SUBMITTED_ON, DATE_COLLECTED, DATE_RECEIVED) " +
                "Values (6, 'F6', 'SP-6', 'P3', 'C1', 'DR1', '5', 'ICONNECT', ?, ?, ?)", DateTime.Now, DateTime.Now, DateTime.Now);
            lims.Execute("Insert Into COMERCIALDRUGS (ORIGREC, DRUGID) Values (7, 'Ibuprofen')");
            lims.Execute("Insert Into CENTRALRECV_MEDICATIONS (FOLDERNO, DRUG_ID) Values ('F6', 'Ibuprofen')");
            lims.Execute("Insert Into ANALYTES (ORIGREC, TESTCODE, ANALYTE, UNITS) Values (8, 'T100', 'THC', 'ng/mL')");
            lims.Execute("Insert Into CENTRALRECEIVETASKS (EXTERNAL_ID, TESTCODE) Values ('F6', 'T100')");
            lims.Execute("Insert Into SAMPLECONTAINERS (FOLDERNO, SAMPLETYPE) Values ('F6', 'Urine')");
        }

        [Fact]
        public void LimsChanges_ReachTheCoreWithTheirRelatedRecords()
        {
            SeedOrder();
            // Only five tables are queued. The provider, drug and analyte rows are not, yet the
            // asserts below expect Physician, Drug and analyte data in the core, pulled in as
            // related records of the order.
            foreach (var (table, id) in new[] { ("RASCLIENTS", 1), ("RASCLIENTCONTACTS", 2), ("PATIENTS", 3), ("PATIENT_INSURANCE", 5), ("CENTRALRECEIVING", 6) })
                Pending(table, id);
            using (var core = new CoreStandIn())
            {
                RunLimsConnect(core);

                var facility = Assert.Single(Repo(core, "Facility"));
                // LimsId carries RASCLIENTID, while LimsKey wraps the row's ORIGREC: ORIGREC 1
                // gives "<evlatra|1>".
                Assert.Equal(("C1", "<evlatra|1>"), ((string)facility["LimsId"], (string)facility["LimsKey"]));
                var patient = Assert.Single(Repo(core, "Patient"));
                // FacilityKey must equal the core key of the facility created in the same run, so
                // the patient is linked after its client is stored.
                Assert.Equal(("Ann", "P3", (string)facility["Key"]), ((string)patient["FirstName"], (string)patient["LimsPID"], (string)patient["FacilityKey"]));
                var insurance = Assert.Single(Repo(core, "PatientInsurance"));
                Assert.Equal((string)patient["Key"], (string)insurance["PatientKey"]);
                var order = Assert.Single(Repo(core, "TestOrder"));
                Assert.Equal(("SP-6", "<evlatra|6>", (int)TestOrderStatus.New), ((string)order["SpecimenId"], (string)order["LimsKey"], (int)order["Status"]));
                Assert.Equal((string)insurance["Key"], (string)order["PrimaryInsuranceKey"]);
                Assert.Equal((string)Assert.Single(Repo(core, "Physician"))["Key"], (string)order["PhysicianKey"]);
                Assert.Equal((string)Assert.Single(Repo(core, "Drug"))["Key"], (string)Assert.Single(order["Drugs"]));
                Assert.Equal("THC", (string)Assert.Single(order["Analytes"])["Name"]);
                // `Count(*)` comes back as a long, hence 0L; an empty table means every queued row
                // was cleared by the run.
                Assert.Equal(0L, lims.Query("Select Count(*) From ALDANIX_SYNC").Rows[0][0]);
            }
        }

        [Fact]
        public void PatientWithoutBirthDate_ReachesTheCoreWithoutOne()
        {
            lims.Execute("Insert Into RASCLIENTS (ORIGREC, RASCLIENTID, COMPNAME) Values (1, 'C1', 'Clinic One')");
            // BIRTHDATE is left out on purpose.
            lims.Execute("Insert Into PATIENTS (ORIGREC, PID, RASCLIENTID, FIRST_NAME, LAST_NAME) Values (3, 'P3', 'C1', 'Ann', 'Lee')");
            Pending("PATIENTS", 3);
            using (var core = new CoreStandIn())
            {
                RunLimsConnect(core);

                var patient = Assert.Single(Repo(core, "Patient"));
                // Reading `.Type` needs the property present: an absent DateOfBirth would give a
                // null token and throw, so this checks for an explicit JSON null.
                Assert.Equal(("Ann", JTokenType.Null), ((string)patient["FirstName"], patient["DateOfBirth"].Type));
            }
        }

        [Fact]
        public void CoreRecords_ReachTheLimsAndGetItsKeys()
        {
            lims.Execute("Insert Into RASCLIENTS (ORIGREC, RASCLIENTID, COMPNAME) Values (1, 'C1', 'Clinic One')");
            // The Facility already holds LimsKey "<evlatra|1>", the ORIGREC of the RASCLIENTS row
            // above, so the new patient can be filed under C1. Each journal names its entity and
            // its ALDANIX key, with priorities 500, 800 and 990.
            var seed = new System.Collections.Generic.Dictionary<string, object>
            {
                ["Facility"] = new[] { new { Key = "FAC1", Name = "Clinic One", LimsId = "C1", LimsKey = "<evlatra|1>", ClientKey = "<evlatra|1>" } },
                ["Patient"] = new[] { new { Key = "PAT1", FirstName = "Bob", LastName = "Ray", FacilityKey = "FAC1", DateOfBirth = "1975-02-03" } },
                ["PatientInsurance"] = new[] { new { Key = "INS1", PatientKey = "PAT1", Name = "Acme Health", PolicyId = "POL9", Type = "Primary" } },
                ["TestOrder"] = new[] { new { Key = "ORD1", SpecimenId = "SP-9", PatientKey = "PAT1", FacilityKey = "FAC1", PrimaryInsuranceKey = "INS1",
                    DateSubmitted = DateTime.UtcNow, DateCollected = DateTime.UtcNow, Status = (int)TestOrderStatus.New } },
                ["journals"] = new[] { ("Patient", "PAT1", 500), ("PatientInsurance", "INS1", 800), ("TestOrder", "ORD1", 990) }.Select(j => new
                {
                    ClientSyncId = Guid.NewGuid().ToString(), SyncFrom = "ALDANIX", ALDANIXEntityName = j.Item1, CrudAction = "Add",
                    Priority = j.Item3, Keys = new { ALDANIX = j.Item2 }, Archived = false
                })
            };
            using (var core = new CoreStandIn(seed))
            {
                RunLimsConnect(core);

                var patient = lims.Query("Select ORIGREC, PID, RASCLIENTID From PATIENTS Where FIRST_NAME = 'Bob'").Rows[0];
                // PID is "P" plus the new ORIGREC, so ORIGREC 12 would give "P12".
                Assert.Equal(("P" + patient[0], "C1"), ((string)patient[1], (string)patient[2]));
                Assert.Equal($"<evlatra|{patient[0]}>", (string)Assert.Single(Repo(core, "Patient"))["LimsKey"]);
                var insurance = lims.Query("Select ORIGREC From PATIENT_INSURANCE Where POLICYNO = 'POL9'").Rows[0][0];
                Assert.Equal($"<evlatra|{insurance}>", (string)Assert.Single(Repo(core, "PatientInsurance"))["LimsKey"]);
                var order = lims.Query("Select ORIGREC, PID, INSURER From CENTRALRECEIVING Where ORDERFILLERNUMBER = 'SP-9'").Rows[0];
                // The order refers to the patient by that same PID and to the insurance by its
                // ORIGREC as text, as in SeedOrder.
                Assert.Equal(("P" + patient[0], insurance.ToString()), ((string)order[1], (string)order[2]));
                Assert.Equal($"<evlatra|{order[0]}>", (string)Assert.Single(Repo(core, "TestOrder"))["LimsKey"]);
            }
        }

        [Fact]
        public void ResultAttachment_BecomesACoreReportWithThePdf()
        {
            var pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4 report");
            lims.Execute("Insert Into CENTRALRECEIVING (ORIGREC, FOLDERNO, ORDERFILLERNUMBER) Values (6, 'F6', 'SP-6')");
            // The attachment reaches its order by FOLDERNO F6, then ORDERFILLERNUMBER SP-6, then
            // the core TestOrder whose SpecimenId is SP-6 (ORD6). The report name is expected to
            // be "SP-6-Final".
            lims.Execute("Insert Into RES_ATTACHMENTS (ORIGREC, STARDOC_ID, FOLDERNO, ATTDATE, OUTCOME, ATTACHMENT) Values (11, 'D:1', 'F6', ?, 'Negative', ?)", DateTime.Now, pdf);
            Pending("RES_ATTACHMENTS", 11);
            using (var core = new CoreStandIn(new System.Collections.Generic.Dictionary<string, object> { ["TestOrder"] = new[] { new { Key = "ORD6", SpecimenId = "SP-6" } } }))
            {
                RunLimsConnect(core);

                var report = Assert.Single(Repo(core, "Report"));
                Assert.Equal(("ORD6", "SP-6-Final", "Negative"), ((string)report["AttachedToKey"], (string)report["Name"], (string)report["Outcome"]));
                // The core file holds the PDF bytes as base64; decoding must give back the exact
                // bytes inserted.
                Assert.Equal(pdf, Convert.FromBase64String((string)report["AttachmentFileBytes"]));
            }
        }

        [Fact]
        public void IsOnline_FollowsTheLimsStandIn()
        {
            // A fresh plug-in is built for each check; `IsOnline` is a Task<bool>. The restarted
            // server reuses the same URL and database file.
            Assert.True(Plugin().IsOnline.Result);
            lims.Dispose();
            lims = null;
            Assert.False(Plugin().IsOnline.Result);
            lims = StartLims();
            Assert.True(Plugin().IsOnline.Result);
        }

        [Fact]
        public void NextSyncRecords_HoldBackOrdersMarkUnknownTablesAndStampInUtc()
        {
            var stamp = new DateTime(2024, 5, 1, 10, 30, 0, DateTimeKind.Local);
            // Three queued rows: an order, a patient row with padded lower-case table name and id,
            // and an unknown table.
            lims.Execute("Insert Into ALDANIX_SYNC (TABLE_NAME, RECORD_ID, ACTION, STAMP, STATUS) Values ('CENTRALRECEIVING', '7', 'Add', ?, 'Pending')", stamp);
            lims.Execute("Insert Into ALDANIX_SYNC (TABLE_NAME, RECORD_ID, ACTION, STAMP, STATUS) Values ('patients ', ' 3 ', 'Update', ?, 'Pending')", stamp);
            lims.Execute("Insert Into ALDANIX_SYNC (TABLE_NAME, RECORD_ID, ACTION, STAMP, STATUS) Values ('SOMETABLE', '4', 'Add', ?, 'Pending')", stamp);
            var plugin = Plugin();

            var first = plugin.GetNextSyncRecords();
            var journal = Assert.Single(first);
            // The padded row maps to "Patient" with key "3", keeps 'Update' and gets priority 900.
            // The order is held back, so the patient is the only record in the first batch.
            Assert.Equal(("Patient", "3", "Update", 900), (journal.ALDANIXEntityName, journal.GetKey("EvlaTra"), journal.CrudAction, journal.Priority));
            // The local STAMP comes back converted to UTC.
            Assert.Equal(stamp.ToUniversalTime(), journal.Stamp);
            // The unknown table gives no journal; its row is marked 'UNKNOWN' in the LIMS instead.
            Assert.Equal("UNKNOWN", lims.Query("Select STATUS From ALDANIX_SYNC Where TABLE_NAME = 'SOMETABLE'").Rows[0][0]);

            // Once the patient is marked as processing, the next call releases the held-back
            // order.
            plugin.ProcessingSyncRecord(journal.ClientSyncId);
            Assert.Equal("TestOrder", Assert.Single(plugin.GetNextSyncRecords()).ALDANIXEntityName);
        }

        [Theory]
        [InlineData(TestOrderStatus.Canceled, null)]
        [InlineData(TestOrderStatus.New, "11448DCE-CBD9-445C-B80D-E835942D4230")]
        public void AddNewTestOrder_CanceledOrExcludedModelIsNotSent(TestOrderStatus status, string modelKey)
        {
            // A null modelKey becomes a JSON null for ModelKey.
            var order = new JObject { ["Status"] = (int)status, ["ModelKey"] = modelKey, ["SpecimenId"] = "S-1" };

            // The call reports success (true), yet no CENTRALRECEIVING row may be written, whether
            // the order is canceled or carries that model key.
            Assert.True(Plugin().AddNewItem("TestOrder", order.ToString()).Result);
            Assert.Equal(0L, lims.Query("Select Count(*) From CENTRALRECEIVING").Rows[0][0]);
        }
    }
}
