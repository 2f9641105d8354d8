/*
 * Checks three parts of the business layer with xUnit. The first part is how an entity record
 * keeps its per-client keys in one LimsKey string. The second is how FieldFilterInfo, DataFilter
 * and DataRequestFilter turn into Dynamic LINQ where-clauses that pick records from a small
 * in-memory job list. The third is how FileCache writes objects to disk and reads them back. Every
 * filter test builds its clause against JobInfo and runs it on a fresh Jobs() list, so expected
 * results are job names joined in list order. The file tests use Guid-based names so separate runs
 * do not share a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Dynamic.Core;
using ALDANIX.Business;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Entity.Environmental;
using ALDANIX.Business.Enums;
using ALDANIX.Business.Settings;
using Xunit;

namespace ALDANIX.Tests
{
    public class BusinessTests
    {
        // ---- client-key bookkeeping of EntityRecord: LimsKey "<client|key>*<client2|key2>" ----

        [Theory]
        [InlineData("", "LabA", "X1", "<laba|x1>")]
        [InlineData("<a|1>*<b|2>", "B", "Z9", "<a|1>*<b|z9>")]
        [InlineData("<a|1>**<b|2>*", "c", "3", "<a|1>*<b|2>*<c|3>")]
        [InlineData("<a|1>", "a", "", "<a|1>")]
        [InlineData("<a|1>", "a", null, "<a|1>")]
        public void UpsertKey_AddsReplacesOrKeeps(string start, string client, string key, string expected)
        {
            // The record is seeded through ClientKey and read back through LimsKey, so the test
            // expects both to hold the same string.
            var rec = new FacilityInfo { ClientKey = start };

            // Per the cases, client and key are lower-cased, and an existing client's entry is
            // replaced in place (<b|2> becomes <b|z9>). Empty segments left by doubled or trailing
            // '*' are dropped before a new entry is appended, and an empty or null key leaves the
            // string unchanged.
            rec.UpsertKey(client, key);

            Assert.Equal(expected, rec.LimsKey);
        }

        [Theory]
        [InlineData("<a|1>*<b|2>", "B", "2")]
        [InlineData("<ba|7>*<a|1>", "a", "1")]
        [InlineData("<a|1>", "c", "")]
        [InlineData("<b|x<a|5>*<a|6>", "a", "6")]
        public void GetKey_FindsTheClientsEntry(string limsKey, string client, string expected)
        {
            // Per the cases, the client name matches without regard to case and only as a whole
            // name: "a" does not hit "<ba|7>" or the '<a|5>' buried inside another entry. An
            // unknown client gives "" rather than null.
            var rec = new FacilityInfo { ClientKey = limsKey };

            Assert.Equal(expected, rec.GetKey(client));
        }

        [Fact]
        public void Record_KeepsItsClientKeysThroughJson()
        {
            // The key is set in lower case; after the JSON round trip it is expected upper-cased.
            var rec = new FacilityInfo { Key = "fac-001" };
            rec.UpsertKey("Precision", "ORIG42");
            rec.UpsertKey("SampleManager", "77");

            var copy = FileCache.Deserialize<FacilityInfo>(FileCache.Serialize(rec));

            Assert.Equal("FAC-001", copy.Key);
            // Entry values keep the lower case given by UpsertKey, while KeysAsDictionary is keyed
            // by the upper-cased client name.
            Assert.Equal("orig42", copy.GetKey("precision"));
            Assert.Equal("77", copy.KeysAsDictionary["SAMPLEMANAGER"]);
            Assert.Equal("77", rec.Copy<FacilityInfo>().GetKey("SampleManager"));
        }

        // ---- FieldFilterInfo where-clauses, run as the LiteDB driver runs them (Dynamic LINQ) ----

        static readonly DateTime Day = new DateTime(2024, 3, 5, 10, 30, 0, DateTimeKind.Local);

        static List<JobInfo> Jobs() => new List<JobInfo>
        {
            new JobInfo { Name = "Job-A", FacilityName = "Acme Labs", Status = "Open", NumberOfSamples = 2, DateReceived = Day.ToUniversalTime() },
            new JobInfo { Name = "Job-B", FacilityName = "Borealis", Status = "Held", NumberOfSamples = 5, DateReceived = Day.AddHours(3).ToUniversalTime() },
            new JobInfo { Name = "Job-C", FacilityName = "ACME West", Status = "", NumberOfSamples = 25, DateReceived = null },
        };

        static string Run(FieldFilterInfo filter)
        {
            // Where parses this string at run time, so a clause naming a property JobInfo lacks
            // fails here and not at compile time.
            var where = filter.ConvertToWhereClause(typeof(JobInfo));
            // An empty match joins to "", which is what the quoted-value case expects.
            return string.Join(",", Jobs().AsQueryable().Where(where).Select(j => j.Name).ToList());
        }

        public static IEnumerable<object[]> Filters()
        {
            // Neither the field name nor the string value needs to match case.
            yield return new object[] { FieldFilterInfo.EqualsValue("name", "JOB-B"), "Job-B" };
            // An empty value selects only the job whose Status is the empty string.
            yield return new object[] { FieldFilterInfo.EqualsValue("Status", ""), "Job-C" };
            yield return new object[] { FieldFilterInfo.Contains("FacilityName", "acme"), "Job-A,Job-C" };
            yield return new object[] { FieldFilterInfo.InValues("Status", new List<object> { "Open", "Held" }), "Job-A,Job-B" };
            // The bound is inclusive: 5 samples is kept.
            yield return new object[] { FieldFilterInfo.GreaterThanOrEqualsValue("NumberOfSamples", 5), "Job-B,Job-C" };
            yield return new object[] { FieldFilterInfo.LessThan("NumberOfSamples", 5), "Job-A" };
            yield return new object[] { FieldFilterInfo.IsNotNull("DateReceived"), "Job-A,Job-B" };
            // The bounds are local times while the jobs hold UTC values. Job-A at 10:30 falls
            // inside 10:29 to 11:30 and Job-B at 13:30 does not, so the two are compared as the
            // same instants.
            yield return new object[] { FieldFilterInfo.BetweenDates("DateReceived", Day.AddMinutes(-1), Day.AddHours(1)), "Job-A" };
            yield return new object[] { new FieldFilterInfo { FieldName = "Name", Operator = (int)FilterOperator.NotEqual, Values = { "job-a" } }, "Job-B,Job-C" };
            // With two values, NotEqual excludes every listed value, so only the job with 25
            // samples is left.
            yield return new object[] { new FieldFilterInfo { FieldName = "NumberOfSamples", Operator = (int)FilterOperator.NotEqual, Values = { 2, 5 } }, "Job-C" };
        }

        [Theory]
        [MemberData(nameof(Filters))]
        public void FieldFilter_WhereClauseSelectsTheMatchingRecords(FieldFilterInfo filter, string expected)
        {
            Assert.Equal(expected, Run(filter));
        }

        // ---- DataFilter where-clauses, the same way ----

        public static IEnumerable<object[]> DataFilters()
        {
            // A value with a double quote must not break the generated clause; it simply matches
            // nothing.
            yield return new object[] { DataFilter.ContainsValue("FacilityName", "acme\""), "" };
            yield return new object[] { DataFilter.InValues("NumberOfSamples", new List<object> { 2 }), "Job-A" };
        }

        [Theory]
        [MemberData(nameof(DataFilters))]
        public void DataFilter_WhereClauseSelectsTheMatchingRecords(DataFilter filter, string expected)
        {
            var where = filter.ConvertToWhereClause(typeof(JobInfo));
            Assert.Equal(expected, string.Join(",", Jobs().AsQueryable().Where(where).Select(j => j.Name).ToList()));
        }

        [Theory]
        [InlineData(null, "Job-A")]
        [InlineData("System.Date", "Job-A,Job-B")]
        public void DataRequestFilter_GridColumnTypeWidensDateEqualsToTheDay(string columnType, string expected)
        {
            // The value is the local text of Day, including its 10:30 time.
            var request = new DataRequestFilter { Filters = { FieldFilterInfo.EqualsValue("DateReceived", Day.ToString()) } };
            // The column name differs in case from the filter's field and is still matched.
            var grid = new GridViewInfo { Columns = { new GridColumnInfo { FieldName = "datereceived", DataType = columnType } } };

            // With no column type, Equals hits only the exact instant (Job-A). With System.Date it
            // widens to the whole day, adding Job-B at 13:30; the job with a null date is left out
            // either way.
            request.FillGridColumnsType(grid);

            Assert.Equal(expected, Run(request.Filters[0]));
        }

        // ---- FileCache: the settings file LimsConnect writes and reads back ----

        [Fact]
        public void FileCache_DumpsAndLoadsSyncSettings()
        {
            // The Guid-named folder does not exist yet, so DumpToFile is expected to create it.
            string path = Path.Combine(Path.GetTempPath(), "aldanix-" + Guid.NewGuid().ToString("N"), "LimsConnect.json");
            var settings = new SyncSettings
            {
                CoreLocation = "HTTP://127.0.0.1:5100",
                CoreUser = "sync",
                CorePass = "plain",
                CacheLocation = Path.GetDirectoryName(path),
                Stamp = new DateTime(2024, 3, 5, 10, 30, 0, DateTimeKind.Utc),
                Synchronizers = { new SyncClientInfo { Name = "EvlaTra", DLLFileName = "ALDANIX.EvlaTra.dll", Namespace = "ALDANIX.EvlaTra" } },
            };

            FileCache.DumpToFile(path, settings);
            var loaded = FileCache.LoadFromFile<SyncSettings>(path);
            var applied = new SyncSettings();
            applied.Load(loaded);

            // CoreLocation is written upper-case and expected back lower-cased, while CorePass
            // comes back as written.
            Assert.Equal("http://127.0.0.1:5100", applied.CoreLocation);
            Assert.Equal("plain", applied.CorePass);
            // The loaded stamp is converted to UTC before comparing, so only the instant must
            // survive, not its DateTimeKind.
            Assert.Equal(settings.Stamp, applied.Stamp.ToUniversalTime());
            Assert.Equal("ALDANIX.EvlaTra.dll", Assert.Single(applied.Synchronizers).DLLFileName);
            // A missing file gives null rather than an exception.
            Assert.Null(FileCache.LoadFromFile<SyncSettings>(path + ".missing"));
        }

        [Fact]
        public void FileCache_RelativePathLandsBesideTheProgram()
        {
            string name = "aldanix-" + Guid.NewGuid().ToString("N") + ".json";
            // A bare file name is expected to resolve to the folder of the assembly holding
            // FileCache, taken from its CodeBase URI.
            string expected = Path.Combine(Path.GetDirectoryName(new Uri(typeof(FileCache).Assembly.CodeBase).LocalPath), name);
            try
            {
                FileCache.DumpToFile(name, new SyncClientInfo { Name = "EvlaTra" });

                Assert.True(File.Exists(expected));
                Assert.Equal("EvlaTra", FileCache.LoadFromFile<SyncClientInfo>(name).Name);
            }
            finally
            {
                FileCache.DeleteFile(name);
            }
            // DeleteFile resolves the bare name the same way, so the file it removes is the one
            // checked for here.
            Assert.False(File.Exists(expected));
        }
    }
}
