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
        static readonly string LimsUrl = WriteLimsSettings();
        readonly string folder = Path.Combine(Path.GetTempPath(), "evlatra-" + Guid.NewGuid().ToString("N"));
        Server lims;

        public EvlaTraTests()
        {
            Directory.CreateDirectory(folder);
            lims = StartLims();
        }

        public void Dispose()
        {
            lims?.Dispose();
        }

        static string WriteLimsSettings()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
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

        Server StartLims() => new Server(LimsUrl, Path.Combine(folder, "lims.db"), "lims", "lims-pass");

        static DataSynchronizer Plugin(ALDANIX.Business.DataSynchronization.ICoreConnection core = null)
        {
            var plugin = new DataSynchronizer();
            plugin.Setup("EvlaTra", new ALDANIX.Business.Settings.SyncSettings(), core);
            return plugin;
        }

        [Fact]
        public void IsOnline_FollowsTheLimsStandIn()
        {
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
            lims.Execute("Insert Into ALDANIX_SYNC (TABLE_NAME, RECORD_ID, ACTION, STAMP, STATUS) Values ('CENTRALRECEIVING', '7', 'Add', ?, 'Pending')", stamp);
            lims.Execute("Insert Into ALDANIX_SYNC (TABLE_NAME, RECORD_ID, ACTION, STAMP, STATUS) Values ('patients ', ' 3 ', 'Update', ?, 'Pending')", stamp);
            lims.Execute("Insert Into ALDANIX_SYNC (TABLE_NAME, RECORD_ID, ACTION, STAMP, STATUS) Values ('SOMETABLE', '4', 'Add', ?, 'Pending')", stamp);
            var plugin = Plugin();

            var first = plugin.GetNextSyncRecords();
            var journal = Assert.Single(first);
            Assert.Equal(("Patient", "3", "Update", 900), (journal.ALDANIXEntityName, journal.GetKey("EvlaTra"), journal.CrudAction, journal.Priority));
            Assert.Equal(stamp.ToUniversalTime(), journal.Stamp);
            Assert.Equal("UNKNOWN", lims.Query("Select STATUS From ALDANIX_SYNC Where TABLE_NAME = 'SOMETABLE'").Rows[0][0]);

            plugin.ProcessingSyncRecord(journal.ClientSyncId);
            Assert.Equal("TestOrder", Assert.Single(plugin.GetNextSyncRecords()).ALDANIXEntityName);
        }

        [Theory]
        [InlineData(TestOrderStatus.Canceled, null)]
        [InlineData(TestOrderStatus.New, "11448DCE-CBD9-445C-B80D-E835942D4230")]
        public void AddNewTestOrder_CanceledOrExcludedModelIsNotSent(TestOrderStatus status, string modelKey)
        {
            var order = new JObject { ["Status"] = (int)status, ["ModelKey"] = modelKey, ["SpecimenId"] = "S-1" };

            Assert.True(Plugin().AddNewItem("TestOrder", order.ToString()).Result);
            Assert.Equal(0L, lims.Query("Select Count(*) From CENTRALRECEIVING").Rows[0][0]);
        }
    }
}
