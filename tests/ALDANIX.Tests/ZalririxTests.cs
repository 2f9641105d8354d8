/*
 * Runs the ZALRIRIX plug-in both through LimsConnect and directly. A CoreStandIn serves as the
 * core and also takes the /mirth posts, and the SFTP server is the one described in
 * .ci/sshd/sftp.json. ZalririxFixture is built once for the test class: it creates its own SFTP
 * folder, seeds the core with two test orders, and writes the LimsConnect and plug-in settings
 * files into the test assembly folder for every run to read. Since all tests share one core, each
 * uses its own order keys. Tests upload files or add orders, sync or call the plug-in, then
 * inspect the core's repository files, the SFTP folder and the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using ALDANIX.Business;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Settings;
using ALDANIX.ZALRIRIX;
using LimsConnect;
using Newtonsoft.Json.Linq;
using Renci.SshNet;
using Xunit;

namespace ALDANIX.Tests
{
    /// <summary>
    /// LimsConnect with the ZALRIRIX plug-in against the core stand-in (which also takes the Mirth posts) and
    /// the SFTP server that .ci/run starts: sshd on 127.0.0.1, its user and password in .ci/sshd/sftp.json.
    /// Both settings files are written beside the test assembly, as beside LimsConnect.exe.
    /// </summary>
    public sealed class ZalririxFixture : IDisposable
    {
        public CoreStandIn Core { get; }
        public SyncSettings Settings { get; }
        /// <summary>
        /// Local root of the cache and journal folders; deleted on dispose.
        /// </summary>
        public string Work { get; } = Path.Combine(Path.GetTempPath(), "zalririx-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A relative folder on the SFTP server, unique per fixture, so files from other runs do
        /// not mix in.
        /// </summary>
        public string SftpFolder { get; } = "zalririx-" + Guid.NewGuid().ToString("N");
        readonly JObject sftp;

        public ZalririxFixture()
        {
            // Walks up from the output folder until it finds one holding ALDANIX.sln; if none is
            // found, root ends as null and the path is resolved from the current directory.
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (root != null && !File.Exists(Path.Combine(root, "ALDANIX.sln"))) root = Path.GetDirectoryName(root.TrimEnd('/', '\\'));
            var sftpFile = Path.Combine(root ?? ".", ".ci", "sshd", "sftp.json");
            if (!File.Exists(sftpFile)) throw new InvalidOperationException($"No {sftpFile}: start the SFTP server as .ci/run does (README, ZALRIRIX).");
            sftp = JObject.Parse(File.ReadAllText(sftpFile));
            // The folder must exist before any upload, so it is created once here.
            using (var client = Sftp()) client.CreateDirectory(SftpFolder);

            // ORD-R1 and ORD-P1 are the orders that the uploaded report names refer to.
            Core = new CoreStandIn(new Dictionary<string, object> { ["TestOrder"] = new[] { new { Key = "ORD-R1" }, new { Key = "ORD-P1" } } });
            Settings = new SyncSettings
            {
                CacheLocation = Path.Combine(Work, "cache"), JournalLocation = Path.Combine(Work, "journal"),
                CoreLocation = Core.Url, CoreUser = Core.User, CorePass = Core.Password, ExtensionServiceEndpoint = Core.Url + "/ext", SlackHook = Core.Url + "/slack",
                Synchronizers = { new SyncClientInfo { Name = "ZALRIRIX", DLLFileName = new Uri(typeof(DataSynchronizer).Assembly.CodeBase).LocalPath, Namespace = "ALDANIX.ZALRIRIX.DataSynchronizer" } }
            };
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            FileCache.DumpToFile(Path.Combine(bin, "LimsConnect.Settings.Json"), Settings);
            // The plug-in's settings come from an anonymous object: the SFTP connection from
            // sftp.json, facility Fac (only Fac_ files are taken), the message header fields, and
            // the mirth endpoint on the core.
            FileCache.DumpToFile(Path.Combine(bin, "ALDANIX.ZALRIRIX.Settings.Json"), new
            {
                SFTPAddress = (string)sftp["Host"], SFTPPort = (string)sftp["Port"], SFTPUser = (string)sftp["User"], SFTPPass = (string)sftp["Password"],
                SFTPFolder = SftpFolder, FacilityName = "Fac", ReceivingApplication = "ELR", SendingApplication = "ALDANIX", ReceivingFacility = "DOH",
                MirthLocation = Core.Url + "/mirth", MirthUserName = Core.User, MirthPassword = Core.Password
            });
        }

        /// <summary>
        /// Opens and connects a new client on each call; the caller must dispose it.
        /// </summary>
        SftpClient Sftp()
        {
            var client = new SftpClient((string)sftp["Host"], (int)sftp["Port"], (string)sftp["User"], (string)sftp["Password"]);
            client.Connect();
            return client;
        }

        public void Upload(string name, byte[] bytes)
        {
            using (var client = Sftp()) client.WriteAllBytes(SftpFolder + "/" + name, bytes);
        }

        public string[] SftpFiles()
        {
            // Keeps regular files only, sorted by name, so directory entries are excluded and
            // comparisons with an expected array are stable.
            using (var client = Sftp()) return client.ListDirectory(SftpFolder).Where(f => f.IsRegularFile).Select(f => f.Name).OrderBy(n => n).ToArray();
        }

        /// <summary>One sync run of LimsConnect, as Start Monitoring does it.</summary>
        public void RunLimsConnect() => LimsConnectTests.SyncOnce();

        public DataSynchronizer Plugin()
        {
            var plugin = new DataSynchronizer();
            plugin.Setup("ZALRIRIX", Settings, new CoreConnector(Settings));
            return plugin;
        }

        /// <summary>The plug-in's loaded settings (Globals.Settings), to point one at something else for a test.</summary>
        public object PluginSetting(string name, object value = null)
        {
            var settings = typeof(DataSynchronizer).Assembly.GetType("ALDANIX.ZALRIRIX.Business.Globals").GetProperty("Settings", BindingFlags.Static | BindingFlags.Public).GetValue(null);
            var property = settings.GetType().GetProperty(name);
            var old = property.GetValue(settings);
            if (value != null) property.SetValue(settings, value);
            return old;
        }

        public List<JObject> Repo(string name)
        {
            var file = Path.Combine(Core.DataFolder, name + ".json");
            return File.Exists(file) ? JArray.Parse(File.ReadAllText(file)).OfType<JObject>().ToList() : new List<JObject>();
        }

        /// <summary>
        /// Takes the Message of each stored post whose Key matches; the last match wins, and the
        /// result is null when none matches.
        /// </summary>
        public JObject MirthMessage(string orderKey) => Repo("mirth").Select(m => (JObject)m["Message"]).LastOrDefault(m => (string)m["Key"] == orderKey);

        public void Dispose()
        {
            // SFTP cleanup errors are swallowed so that the core and the work folder are still
            // removed.
            try { using (var client = Sftp()) { foreach (var f in SftpFiles()) client.DeleteFile(SftpFolder + "/" + f); client.DeleteDirectory(SftpFolder); } } catch (Exception) { }
            Core.Dispose();
            try { Directory.Delete(Work, true); } catch (IOException) { }
        }
    }

    public class ZalririxTests : IClassFixture<ZalririxFixture>
    {
        readonly ZalririxFixture f;
        public ZalririxTests(ZalririxFixture fixture) { f = fixture; }

        [Fact]
        public void ReportPdfInSftpFolder_BecomesCoreReportOnItsOrder()
        {
            var pdf = Encoding.ASCII.GetBytes("%PDF-1.4 final report");
            // The Fac_ name matches FacilityName; the Other_ file belongs to another facility and
            // must stay on the server.
            f.Upload("Fac_ORD-R1_LIMS_5_20240105_F.pdf", pdf);
            f.Upload("Other_ORD-R1_LIMS_6_20240105_F.pdf", pdf);

            f.RunLimsConnect();

            var report = f.Repo("Report").Single(r => (string)r["Name"] == "Fac_ORD-R1_LIMS_5_20240105_F.pdf");
            // The name attaches the report to TestOrder ORD-R1 with LIMS key LIMS_5, and the last
            // letter F gives type Final.
            Assert.Equal(("TestOrder", "ORD-R1", "LIMS_5", "Final"), ((string)report["AttachedToEntity"], (string)report["AttachedToKey"], (string)report["AttachedToLimsKey"], (string)report["TypeOfReport"]));
            Assert.Equal(pdf, Convert.FromBase64String((string)report["AttachmentFileBytes"]));
            // The order itself receives the LIMS key as LimsAccessionId.
            Assert.Equal("LIMS_5", (string)f.Repo("TestOrder").Single(o => (string)o["Key"] == "ORD-R1")["LimsAccessionId"]);
            // taken off the server; a file of another facility stays
            Assert.Equal(new[] { "Other_ORD-R1_LIMS_6_20240105_F.pdf" }, f.SftpFiles());
            // The file taken from the server is cached under the facility name as .Synced until
            // CleanUpArchives clears it.
            var cached = Directory.GetFiles(Path.Combine(f.Settings.CacheLocation, "Fac"));
            Assert.Equal(new[] { "Fac_ORD-R1_LIMS_5_20240105_F.Synced" }, cached.Select(Path.GetFileName));
            f.Plugin().CleanUpArchives();
            Assert.Empty(Directory.GetFiles(Path.Combine(f.Settings.CacheLocation, "Fac")));
        }

        [Fact]
        public void TestOrderUpsertedInCore_ReachesMirthWithHL7AndFipsCodes()
        {
            // The code fields left empty here must be filled from the state and county names, and
            // display values such as race and ethnicity must become coded strings.
            new CoreConnector(f.Settings).AddOrUpdateEntityItem("TestOrder", JObject.Parse(@"{""Key"":""ORD-M1"",""Status"":""Incomplete"",
                ""Race"":""White"",""Ethnicity"":""Not Hispanic or Latino"",""GeneSpecies"":[""SARS-CoV-2""],""IcdCodes"":[""U07.1""],
                ""SpecimenSource"":[""Saliva""],""SpecimenSourceSite"":[],""SpecimenSourceText"":[],
                ""PatientState"":""VT"",""PatientStateCode"":"""",""PatientCounty"":""Chittenden County"",""PatientCountyCode"":"""",
                ""UserLocalTime"":""'2024-01-05T10:00:00-05:00'"",""DateCollected"":""2024-01-05T15:00:00Z""}"));

            f.RunLimsConnect();

            var m = f.MirthMessage("ORD-M1");
            Assert.NotNull(m);
            Assert.Equal("2106-3^White^HL70005", (string)m["Race"]);
            Assert.Equal("2186-5^Not Hispanic or Latino^HL70189", (string)m["Ethnicity"]);
            Assert.Equal("94500-6^SARS-CoV-2 (COVID-19) RNA [Presence] in Respiratory specimen by NAA with probe detection^LN", (string)m["GeneSpecies"][0]);
            Assert.Equal("U07.1^COVID-19, virus identified^ICD-10-CM", (string)m["IcdCodes"][0]);
            Assert.Equal(("oral fluid^HL0070", "secretion-saliva^SCT^Saliva obtained from unspecified structure^^^^^^^^Saliva, Specimen", "saliva specimen"),
                ((string)m["SpecimenSource"][0], (string)m["SpecimenSourceSite"][0], (string)m["SpecimenSourceText"][0]));
            Assert.Equal(("50", "007"), ((string)m["PatientStateCode"], (string)m["PatientCountyCode"]));
            Assert.Equal(("ELR", "ALDANIX", "DOH"), ((string)m["ReceivingApplication"], (string)m["SendingApplication"], (string)m["ReceivingFacility"]));
            // The UTC collection time is shifted by the -05:00 offset in UserLocalTime, so 15:00
            // UTC becomes 10:00.
            Assert.Equal(new DateTime(2024, 1, 5, 10, 0, 0), (DateTime)m["DateCollectedLocal"]);
        }

        [Fact]
        public void IsOnline_FalseWhenTheSftpServerIsDown()
        {
            var plugin = f.Plugin();
            Assert.True(plugin.IsOnline.Result);
            // Binding to port 0 and stopping at once gives a port that very likely has no
            // listener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var closedPort = ((IPEndPoint)probe.LocalEndpoint).Port.ToString();
            probe.Stop();
            // The change affects every plug-in instance, so it is undone in finally to keep later
            // tests able to reach the server.
            var port = f.PluginSetting("SFTPPort", closedPort);
            try
            {
                // IsOnline is read again after the change, so the test relies on it checking the
                // connection on each access.
                var online = plugin.IsOnline;
                Assert.False(online.Result);
                Assert.StartsWith("Error: Could not connect to the SFTP", online.Message);
            }
            finally { f.PluginSetting("SFTPPort", port); }
        }

        [Theory]
        [InlineData("Fac_ORD-P1_LIMS_9_20240105_F", "LIMS_9", "2024-01-05T00:00:00", "Final")]
        [InlineData("Fac_ORD-P1_A_B_20240105123000_C", "A_B", "2024-01-05T12:30:00", "Corrected")]
        [InlineData("Fac_ORD-P1_L1_20240105_I", "L1", "2024-01-05T00:00:00", "SpecimenInLab")]
        [InlineData("Fac_ORD-P1_L1_20240105_f", "L1", "2024-01-05T00:00:00", "Other")]
        [InlineData("Fac_ORD-P1_L1_20240105_FX", "L1", "2024-01-05T00:00:00", "Other")]
        [InlineData("Fac_ORD-P1_L1_notadate_P", "L1", null, "Prelim")]
        public void ReportFileName_GivesOrderLimsKeyDateAndReportType(string name, string limsKey, string date, string typeOfReport)
        {
            var folder = Directory.CreateDirectory(Path.Combine(f.Work, "names")).FullName;
            var pdf = Path.Combine(folder, name + ".pdf");
            // ClientSyncId carries the .pdf path, but on disk only a .Pending file with that name
            // exists.
            File.WriteAllText(Path.ChangeExtension(pdf, ".Pending"), "%PDF");

            var report = (ReportInfo)f.Plugin().GetALDANIXEntityItemForJournal(new SyncIndex { ClientSyncId = pdf });

            Assert.Equal(("ORD-P1", limsKey, typeOfReport, name + ".pdf"), (report.AttachedToKey, report.AttachedToLimsKey, report.TypeOfReport, report.Name));
            // With no readable stamp the expected value is the current time, hence the five-minute
            // window on either side.
            var expected = date == null ? DateTime.UtcNow : DateTime.SpecifyKind(DateTime.Parse(date), DateTimeKind.Utc);
            Assert.InRange((report.DateReceived.ToUniversalTime() - expected).TotalMinutes, -5, 5);
        }

        /// <summary>
        /// State matching ignores case. A county outside the given state (Chittenden under NY)
        /// gives an empty county code, and an unknown state leaves both codes empty.
        /// </summary>
        [Theory]
        [InlineData("vt", "chittenden county", "50", "007")]
        [InlineData("NY", "Chittenden County", "36", "")]
        [InlineData("ZZ", "Chittenden County", "", "")]
        public void StateAndCountyCodes_ComeFromTheFipsList(string state, string county, string stateCode, string countyCode)
        {
            // The key combines the state with the county name's length, so each case posts a
            // separate message to the shared core.
            var order = new JObject { ["Key"] = "ORD-F-" + state + county.Length, ["Status"] = "Incomplete", ["FacilityState"] = state, ["FacilityStateCode"] = "", ["FacilityCounty"] = county, ["FacilityCountyCode"] = "" };

            // AddNewItem is called directly, so the message is posted without a sync run.
            f.Plugin().AddNewItem("TestOrder", order.ToString());

            var m = f.MirthMessage((string)order["Key"]);
            Assert.Equal((stateCode, countyCode), ((string)m["FacilityStateCode"], (string)m["FacilityCountyCode"]));
        }

        [Fact]
        public void MirthMessage_KeepsUnknownCodesAndTheOrdersOwnHeader_AndSkipsPartialResults()
        {
            var plugin = f.Plugin();
            // Martian and X99 have no known code and pass through unchanged. The order's own
            // SendingApplication overrides the configured one, while ReceivingApplication still
            // comes from settings.
            var order = new JObject { ["Key"] = "ORD-U1", ["Status"] = "Incomplete", ["Race"] = "Martian", ["IcdCodes"] = new JArray("Z20.822", "X99"), ["SendingApplication"] = "PORTAL" };
            plugin.AddNewItem("TestOrder", order.ToString());
            var partial = plugin.AddNewItem("TestOrder", new JObject { ["Key"] = "ORD-U2", ["Status"] = "PartialResult" }.ToString());

            var m = f.MirthMessage("ORD-U1");
            Assert.Equal(("Martian", "PORTAL", "ELR"), ((string)m["Race"], (string)m["SendingApplication"], (string)m["ReceivingApplication"]));
            Assert.Equal(new[] { "Z20.822^Contact with and (suspected) exposure to COVID-19^ICD-10-CM", "X99" }, m["IcdCodes"].Select(x => (string)x));
            // The PartialResult order is accepted, yet no message is posted for it.
            Assert.True(partial.Result);
            Assert.Null(f.MirthMessage("ORD-U2"));
        }
    }
}
