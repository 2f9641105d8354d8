/*
 * Tests the ZalnoDex plug-in once through a full LimsConnect run, where its database is
 * unreachable. The other tests call the plug-in or its Common class directly against a
 * CoreStandIn. Settings builds LimsConnect settings that load ALDANIX.ZalnoDex.dll from the test
 * output folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Settings;
using ALDANIX.ZalnoDex;
using LimsConnect;
using Xunit;

namespace ALDANIX.Tests
{
    public class ZalnoDexTests
    {
        static readonly string AppDir = AppDomain.CurrentDomain.BaseDirectory;

        static SyncSettings Settings(CoreStandIn core) => new SyncSettings
        {
            CoreLocation = core.Url,
            CoreUser = core.User,
            CorePass = core.Password,
            JournalLocation = Path.Combine(core.DataFolder, "journals"),
            ExtensionServiceEndpoint = core.Url + "/ext",
            SlackHook = core.Url + "/slack",
            Synchronizers = new List<SyncClientInfo>
            {
                new SyncClientInfo { Name = "ZalnoDex", DLLFileName = Path.Combine(AppDir, "ALDANIX.ZalnoDex.dll"), Namespace = "ALDANIX.ZalnoDex.DataSynchronizer" }
            }
        };

        [Fact]
        public void LimsConnect_HandlesTheUnreachableDatabaseAsOffline()
        {
            using (var core = new CoreStandIn())
            {
                string pluginSettings = Path.Combine(AppDir, "ALDANIX.ZalnoDex.Settings.Json");
                // Deleted first, so the later assert shows that the sync run wrote the plug-in's
                // settings file anew.
                File.Delete(pluginSettings);
                var settings = Settings(core);
                ALDANIX.Business.FileCache.DumpToFile(Path.Combine(AppDir, "LimsConnect.Settings.Json"), settings);
                // Gives the core a Facility change so the run has work for ZalnoDex; the run
                // should instead find the client offline and queue the offline mail in
                // outbox.json.
                new CoreConnector(settings).AddOrUpdateEntityItem("Facility", new { Name = "North Lab" });

                LimsConnectTests.SyncOnce();

                Assert.True(File.Exists(pluginSettings));
                string outbox = File.ReadAllText(Path.Combine(core.DataFolder, "outbox.json"));
                Assert.Contains("OFFLINE Client: [ZalnoDex]", outbox);
                Assert.Contains("SyncOfflineEmail.txt", outbox);
            }
        }

        [Fact]
        public void Runner_MarksTheReportsOfActiveFacilitiesNeverNew()
        {
            // F1 is Active (InternalStatus 0) and F2 Retired (1); each has one report three days
            // old, so only R1 should be marked.
            var seed = new Dictionary<string, object>
            {
                ["Facility"] = new[] { new { Key = "F1", Name = "Active", InternalStatus = 0 }, new { Key = "F2", Name = "Retired", InternalStatus = 1 } },
                ["Report"] = new[] { new { Key = "R1", FacilityKey = "F1", Stamp = DateTime.Now.AddDays(-3) }, new { Key = "R2", FacilityKey = "F2", Stamp = DateTime.Now.AddDays(-3) } }
            };
            using (var core = new CoreStandIn(seed))
            {
                var settings = Settings(core);
                var plugin = new DataSynchronizer();
                plugin.Setup("ZalnoDex", settings, new CoreConnector(settings));

                // Called on the plug-in directly: LimsConnect runs a runner only while the client is online,
                // and ZalnoDex is online only when its SQL Server answers, which can't be had here.

                plugin.RunMethod(new RunnerInfo { MethodName = "ActiveFacilityReportsNeverNew" });

                var reports = Newtonsoft.Json.Linq.JArray.Parse(File.ReadAllText(Path.Combine(core.DataFolder, "Report.json")));
                // R1 gets IsOld true; R2 must not have the field at all, since a missing JSON
                // property reads as null here.
                Assert.Equal(true, (bool?)reports[0]["IsOld"]);
                Assert.Null(reports[1]["IsOld"]);
            }
        }

        /// <summary>
        /// Names differing only in case map to the same translator class; a name with no
        /// translator, such as Reporting, gives null.
        /// </summary>
        [Theory]
        [InlineData("Sample", "Sample")]
        [InlineData("sampletestresult", "SampleTestResult")]
        [InlineData("FACILITY", "Facility")]
        [InlineData("Job", "Job")]
        [InlineData("location", "Location")]
        [InlineData("Reporting", null)]
        public void GetEntityTranslator_ChoosesByNameIgnoringCase(string entity, string translator)
        {
            // Common is looked up by name in the plug-in assembly, and GetEntityTranslator is
            // invoked as a static method.
            var common = typeof(DataSynchronizer).Assembly.GetType("ALDANIX.ZalnoDex.Common");
            var found = common.GetMethod("GetEntityTranslator").Invoke(null, new object[] { entity });

            Assert.Equal(translator, found?.GetType().Name);
        }
    }
}
