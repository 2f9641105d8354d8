/*
 * Drives the sytaRex `Api` against a fresh `CoreStandIn` in each test. Constructing an `Api` logs
 * in, and its typed sections then upsert, read, page, query and delete records through the core.
 * Further tests cover journals, batch uploads, dashboards and admin calls. `Dispose` clears the
 * process-wide JSON defaults after every test so the next one starts without them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Threading.Tasks;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Journals;
using ALDANIX.Testing.Helpers;
using Newtonsoft.Json.Linq;
using sytaRex;
using Xunit;

namespace ALDANIX.Tests
{
    /// <summary>
    /// sytaRex against the core stand-in. sytaRex keeps one Api, connector and set of sections in static
    /// state, so all its tests stay in this class (xunit runs them one at a time). No test provokes a non-2xx
    /// answer: SafeConnector would retry it for 3 + 9 + 27 s.
    /// </summary>
    public class SytaRexTests : IDisposable
    {
        // SafeConnector sets JsonConvert.DefaultSettings for the whole process; the other parts run in
        // processes of their own, so the tests put it back after each sytaRex test.
        public void Dispose() => Newtonsoft.Json.JsonConvert.DefaultSettings = null;

        /// <summary>
        /// Null user or password falls back to the core's own login; given values override it, as
        /// the rejection tests do.
        /// </summary>
        static ConnectionSettings Settings(CoreStandIn core, string user = null, string password = null) =>
            new ConnectionSettings { ApiUrlBase = core.Url, UserName = user ?? core.User, Password = password ?? core.Password };

        /// <summary>
        /// A single equality filter on the Key field.
        /// </summary>
        static List<FieldFilterInfo> KeyIs(string key) => new List<FieldFilterInfo> { FieldFilterInfo.EqualsValue("Key", key) };

        [Fact]
        public async Task Login_RegistersTheSectionsOfTheSession()
        {
            using (var core = new CoreStandIn())
            {
                // Login happens in the constructor, so a rejected login throws here, as the next
                // test shows.
                var api = new Api(Settings(core));

                Assert.NotNull(api.Patients);
                Assert.Equal("sync", (await api.GetCurrentUser()).UserName);

                // A second login is made before the first Api is disposed; the later session must
                // keep answering afterwards.
                var newer = new Api(Settings(core));
                api.Dispose();
                Assert.Equal("sync", (await newer.GetCurrentUser()).UserName);
            }
        }

        [Theory]
        [InlineData("sync", "wrong", "InvalidPassword")]
        [InlineData("nobody", "sync-pass", "UserNotFound")]
        public void Login_RejectedThrowsInvalidCredentialWithTheCoresReason(string user, string password, string reason)
        {
            using (var core = new CoreStandIn())
            {
                var e = Assert.Throws<InvalidCredentialException>(() => new Api(Settings(core, user, password)));
                // The message must carry the reason string the core sent back.
                Assert.Contains(reason, e.Message);
            }
        }

        [Fact]
        public void IsOnline_ReusesAFreshLoginUntilResetLogin()
        {
            using (var core = new CoreStandIn())
            {
                var settings = Settings(core);
                var api = new Api(settings);
                // The same settings object is changed after login, so later logins use the wrong
                // password.
                settings.Password = "changed";

                // The existing login is still reused, so this stays true until `ResetLogin` drops
                // it; after that, `IsOnline()` returns false and `IsOnline(true)` throws instead.
                Assert.True(api.IsOnline());
                api.ResetLogin();
                Assert.False(api.IsOnline());
                Assert.Throws<InvalidCredentialException>(() => api.IsOnline(true));
            }
        }

        /// <summary>
        /// The names must match `Api` property names exactly, since the test looks them up by
        /// reflection.
        /// </summary>
        public static IEnumerable<object[]> Sections => new[]
        {
            "Contacts", "Patients", "Physicians", "Reportings", "Samples", "Facilities", "Jobs", "Notifications"
        }.Select(s => new object[] { s });

        [Theory]
        [MemberData(nameof(Sections))]
        public async Task Section_UpsertGetFirstQueryDelete(string section)
        {
            using (var core = new CoreStandIn())
            {
                var api = new Api(Settings(core));
                dynamic s = typeof(Api).GetProperty(section).GetValue(api);
                // The item type comes from Upsert's first parameter, so `Activator.CreateInstance`
                // needs a parameterless constructor on each section's type.
                Type type = ((object)s).GetType().GetMethod("Upsert").GetParameters()[0].ParameterType;

                dynamic a = await s.Upsert((dynamic)Activator.CreateInstance(type));
                // A second record is made so that delete-by-filter has something left to remove
                // after a is deleted by key.
                dynamic b = await s.Upsert((dynamic)Activator.CreateInstance(type));
                string key = a.Key;
                Assert.IsType(type, a);
                Assert.False(string.IsNullOrEmpty(key));

                Assert.Equal(key, (string)(await s.Get(key)).Key);
                Assert.Equal(key, (string)(await s.First(KeyIs(key))).Key);
                var rows = ((IEnumerable)(await s.Get(KeyIs(key)))).Cast<object>().ToList();
                Assert.Equal(key, (string)((dynamic)Assert.Single(rows)).Key);
                // TotalItems is read as a long.
                Assert.Equal(1L, (long)(await s.Query(KeyIs(key))).TotalItems);

                await s.Delete(key);
                Assert.Null((object)(await s.Get(key)));
                // Delete by filter returns the count removed (1), and an empty filter list then
                // finds nothing left.
                Assert.Equal(1L, (long)await s.Delete(KeyIs((string)b.Key)));
                Assert.Equal(0L, (long)(await s.Query(new List<FieldFilterInfo>())).TotalItems);
            }
        }

        [Fact]
        public async Task Reads_PageThroughResultsAndFindNothingAsNullOrEmpty()
        {
            using (var core = new CoreStandIn())
            {
                var api = new Api(Settings(core));
                foreach (var name in new[] { "A", "B", "C" })
                    await api.Patients.Upsert(new PatientInfo { LastName = name });
                var all = new List<FieldFilterInfo>();

                // Pages start at 1: with three patients and a page size of 2, page 1 holds 2, page
                // 2 holds 1 and page 3 holds none.
                Assert.Equal(2, (await api.Patients.Get(all, 1, 2)).Count());
                Assert.Single(await api.Patients.Get(all, 2, 2));
                Assert.Empty(await api.Patients.Get(all, 3, 2));
                // A missing key gives an empty list for filtered Get, and null for First and for
                // Get by key.
                Assert.Empty(await api.Patients.Get(KeyIs("NO-SUCH-KEY")));
                Assert.Null(await api.Patients.First(KeyIs("NO-SUCH-KEY")));
                Assert.Null(await api.Patients.Get("NO-SUCH-KEY"));
            }
        }

        [Theory]
        [InlineData(true, 1)]
        [InlineData(false, 0)]
        public async Task GetServiceJournals_ListsTheUpsertsThatAskedForAJournal(bool journalize, int expected)
        {
            using (var core = new CoreStandIn())
            {
                var api = new Api(Settings(core));
                // The journalize flag alone decides whether the upsert leaves a journal: true
                // gives one 'Add' journal, false gives none.
                var stored = await api.Patients.Upsert(new PatientInfo { LastName = "Journal" }, journalize);

                var journals = await api.GetServiceJournals();

                Assert.Equal(expected, journals.Count);
                if (expected == 1)
                {
                    Assert.Equal("Patient", journals[0].ALDANIXEntityName);
                    Assert.Equal("Add", journals[0].CrudAction);
                    Assert.Equal(stored.Key, journals[0].Keys["ALDANIX"]);
                }
            }
        }

        [Fact]
        public async Task SendJournal_StoresTheClientsRecordUnderItsClientKey()
        {
            using (var core = new CoreStandIn())
            {
                var api = new Api(Settings(core));
                var journal = new SyncRecord
                {
                    SyncFrom = "Lims", ALDANIXEntityName = "Patient", CrudAction = "Add",
                    EntityObject = JObject.FromObject(new PatientInfo { LastName = "FromLims" })
                };
                journal.Keys["Lims"] = "P-1";

                // Returns the core key of the stored record; the client's "Lims" key P-1 is stored
                // alongside it.
                string key = await api.SendJournal(journal);

                Assert.Equal("FromLims", (await api.Patients.Get(key)).LastName);
                // The record fetched by client key names its core key as "key", in lower case.
                Assert.Equal(key, (string)(await api.GetByClientKey("Patient", "Lims", "P-1"))["key"]);
            }
        }

        [Fact]
        public async Task SubmitBatchData_StoresTheMockOrdersInTheTemplatesModel()
        {
            const string template = "e5f1e901-0ed9-45c0-9e06-4a288d8654d5";
            using (var core = new CoreStandIn(new Dictionary<string, object>
            {
                ["BatchUpload"] = new[] { new { Key = template, ModelName = "TestOrder", Fields = new[]
                {
                    new { Key = "facilityKey", Label = "Facility" }, new { Key = "patientKey", Label = "Patient" }, new { Key = "comment", Label = "Comment" }
                } } },
                ["Facility"] = new[] { new { Key = "F1", Name = "Clinic" } },
                ["Patient"] = new[] { new { Key = "P1", LastName = "Doe" }, new { Key = "P2", LastName = "Roe" } }
            }))
            {
                var api = new Api(Settings(core));
                // `GenerateMockData` draws from these static lists, so they must be filled first;
                // this is why every saved order carries F1 and either P1 or P2.
                BatchUpload.Facilities = (await api.Facilities.Get(new List<FieldFilterInfo>())).ToList();
                BatchUpload.Patients = (await api.Patients.Get(new List<FieldFilterInfo>())).ToList();
                var data = BatchUpload.GenerateMockData(template, 3);

                var saved = await api.BatchUploads.SubmitBatchData(template, data);

                Assert.Equal(3, saved.Count);
                Assert.All(saved, o => Assert.Equal("F1", (string)o["facilityKey"]));
                Assert.All(saved, o => Assert.Contains((string)o["patientKey"], new[] { "P1", "P2" }));
                Assert.Equal(3L, (await api.TestOrders.Query(new List<FieldFilterInfo>())).TotalItems);

                // a sheet whose columns are headed by the fields' Labels or Keys comes back as rows keyed by the Keys
                var sheet = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
                // The headers mix a Label ("Facility"), a Key ("patientKey") and a Label
                // ("Comment"). The unknown column is dropped, and the quoted comma stays inside
                // one field.
                File.WriteAllText(sheet, "Facility,patientKey,Comment,Unknown\r\nF1,P1,\"first, quoted\",x\r\nF1,P2,second,y\r\n");
                var rows = await api.BatchUploads.ImportBatchSpreadsheet(template, sheet);
                Assert.Equal(new[] { "{\"facilityKey\":\"F1\",\"patientKey\":\"P1\",\"comment\":\"first, quoted\"}", "{\"facilityKey\":\"F1\",\"patientKey\":\"P2\",\"comment\":\"second\"}" },
                    rows.Select(r => r.ToString(Newtonsoft.Json.Formatting.None)));
            }
        }

        [Fact]
        public async Task Dashboards_ReadsTheDashboardPage()
        {
            // Passed as a string, so CoreStandIn writes the JSON text as it stands.
            using (var core = new CoreStandIn(new Dictionary<string, object>
            {
                ["DashboardPage"] = "[{\"Announcements\":[{\"Key\":\"A1\",\"Title\":\"Welcome\"}],\"Groupings\":[{\"Heading\":\"Orders\"}]}]"
            }))
            {
                var page = await new Api(Settings(core)).Dashboards.GetDashboardInfo();

                Assert.Equal("Welcome", Assert.Single(page.Announcements).Title);
                Assert.Equal("Orders", Assert.Single(page.Groupings).Heading);
            }
        }

        [Fact]
        public async Task Admins_GetAllUsersListsTheCoresUsers()
        {
            using (var core = new CoreStandIn())
            {
                var users = await new Api(Settings(core)).Admins.GetAllUsers();

                // The only user is the one CoreStandIn writes to users.json.
                Assert.Equal("sync", Assert.Single(users).UserName);
            }
        }
    }
}
