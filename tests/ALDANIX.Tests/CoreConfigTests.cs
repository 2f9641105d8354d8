/*
 * Runs the ALDANIX.Core.Config command-line program through Program.Main with console output
 * captured. It checks each job: dotted setting edits, removal, find and replace, the admin
 * password change, audit-trail archiving, the model upgrade, help text, and restoring renamed
 * web.config files. The LiteDB driver is also exercised directly, reached by reflection since the
 * class is internal, for key casing, filter translation, paging, ordering, backups and client-key
 * lookups. Each test instance makes its own temp folder, uses it as CacheLocation and points the
 * static xDataStorage.Settings at it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ALDANIX.Business;
using ALDANIX.Business.Admin;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Encryption;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Enums;
using ALDANIX.Business.Interfaces;
using ALDANIX.Business.Settings;
using ALDANIX.Core.Config;
using ALDANIX.Repository.quaroMex;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ALDANIX.Tests
{
    /// <summary>ALDANIX.Core.Config (012): each command-line job through Program.Main, and the LiteDB driver's rules.</summary>
    public class CoreConfigTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a fresh folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "coreconfig" + Guid.NewGuid().ToString("N"));
        private readonly CoreSettings _settings;

        public CoreConfigTests()
        {
            Directory.CreateDirectory(_dir);
            // The driver keeps each repository in a folder under CacheLocation, as the archive and
            // upgrade tests read files from _dir/<repo>.
            _settings = new CoreSettings { CacheLocation = _dir, CoreVersion = "8.2" };
            // This is a static, so every construction repoints all xDataStorage calls at this
            // test's folder.
            xDataStorage.Settings = _settings;
        }

        public void Dispose()
        {
            // A failed delete is swallowed so cleanup never fails a test.
            try { Directory.Delete(_dir, true); } catch { }
        }

        private string Run(params string[] args)
        {
            var old = Console.Out;
            var sw = new StringWriter();
            // Console output is restored in finally, so an exception from Main does not leave
            // later output captured.
            Console.SetOut(sw);
            try { Program.Main(args); }
            finally { Console.SetOut(old); }
            return sw.ToString();
        }

        private string WriteFile(string name, string text)
        {
            var path = Path.Combine(_dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        // The driver class is internal; it is reached through its public contract.
        private IDataDriver<T> Driver<T>(string repo, string filePath = null) where T : EntityRecord
        {
            // The `1 suffix names the open generic type, and MakeGenericType closes it over T.
            var type = typeof(xDataStorage).Assembly.GetType("ALDANIX.Repository.quaroMex.DatabaseDrivers.LiteDbDriver`1").MakeGenericType(typeof(T));
            // Two constructors are used: (repo, settings) opens the repository's own store, and
            // (repo, filePath, settings) opens a given file such as an archive.
            return (IDataDriver<T>)Activator.CreateInstance(type, filePath == null ? new object[] { repo, _settings } : new object[] { repo, filePath, _settings });
        }

        [Fact]
        public void SetValue_ChangesStringIntAndListSettingsByDottedName()
        {
            // LogLevel is an array, so the third edit is expected to step into its first element
            // to reach Default.
            var file = WriteFile("s.json", "{\"CoreSettings\":{\"ClientCode\":\"A\",\"Sub\":{\"Count\":1}},\"Logging\":{\"LogLevel\":[{\"Default\":\"Warning\"}]}}");
            Run("-s", "CoreSettings.ClientCode", "-v", "B", "-f", file);
            Run("-s", "CoreSettings.Sub.Count", "-v", "7", "-f", file);
            Run("-s", "Logging.LogLevel.Default", "-v", "Debug", "-f", file);
            var j = JObject.Parse(File.ReadAllText(file));
            Assert.Equal("B", (string)j["CoreSettings"]["ClientCode"]);
            Assert.Equal(7, (int)j["CoreSettings"]["Sub"]["Count"]);
            Assert.Equal("Debug", (string)j["Logging"]["LogLevel"][0]["Default"]);
        }

        [Fact]
        public void Remove_DropsTheDottedSetting()
        {
            var file = WriteFile("r.json", "{\"CoreSettings\":{\"ClientCode\":\"A\",\"EncKey\":\"x\"}}");
            Run("-r", "CoreSettings.EncKey", "-f", file);
            var j = JObject.Parse(File.ReadAllText(file));
            Assert.Null(j["CoreSettings"]["EncKey"]);
            Assert.Equal("A", (string)j["CoreSettings"]["ClientCode"]);
        }

        [Fact]
        public void FindReplace_ReplacesEveryOccurrence()
        {
            var file = WriteFile("f.json", "{\"a\":\"http://old:1\",\"b\":\"http://old:1/x\"}");
            // -f1 and -r1 replace raw text across the whole file, including inside the longer URL.
            // The exact-string assert shows the file is written back without reformatting.
            Run("-f1", "http://old:1", "-r1", "http://127.0.0.1:5100", "-f", file);
            Assert.Equal("{\"a\":\"http://127.0.0.1:5100\",\"b\":\"http://127.0.0.1:5100/x\"}", File.ReadAllText(file));
        }

        [Fact]
        public void ChangePassword_InternalIsAdmin_SaltedHashWithHistory()
        {
            // The old item sits both in Password and in the history, so the change must add rather
            // than replace a history entry.
            var old = new PasswordItem { Password = "old", PasswordSalt = "AAAA" };
            xDataStorage.Upsert("Users", new UserItem { Key = "admin", User = new UserInfo { UserName = "aldanix_admin" }, Password = old, PasswordHistory = new List<PasswordItem> { old } });
            xDataStorage.Upsert("Users", new UserItem { Key = "bob", User = new UserInfo { UserName = "bob" }, PasswordHistory = new List<PasswordItem>() });
            // The settings file points the program at the same folder the records were written to.
            var file = WriteFile("appsettings.json", "{\"CoreSettings\":{\"CacheLocation\":" + Newtonsoft.Json.JsonConvert.ToString(_dir) + "}}");

            // the program takes the password in the project's encoded form and decodes it before hashing
            Run("-cp", TK5Cryptography.EncodeString("NewPass1"), "-u", "internal", "-f", file);

            var users = xDataStorage.GetAll<UserItem>("Users").ToDictionary(u => u.UserName);
            var admin = users["aldanix_admin"];
            // History grows from one entry to two, and a new salt replaces the old one.
            Assert.Equal(2, admin.PasswordHistory.Count);
            Assert.NotEqual("AAAA", admin.Password.PasswordSalt);
            using (var md5 = MD5.Create())
            {
                // The expected hash is MD5 over the salt's decoded bytes followed by the UTF-32
                // bytes of the password (8 characters, 32 bytes), then Base64-encoded.
                var bytes = Convert.FromBase64String(admin.Password.PasswordSalt).Concat(Encoding.UTF32.GetBytes("NewPass1")).ToArray();
                Assert.Equal(Convert.ToBase64String(md5.ComputeHash(bytes)), admin.Password.Password);
            }
            // The other user is untouched: its Password stays null.
            Assert.Null(users["bob"].Password);
        }

        private string WriteAppSettings()
        {
            // The -aud and -ud jobs take no -f file, so the program is expected to read
            // AppSettings.Json from its base folder; finally deletes it.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppSettings.Json");
            File.WriteAllText(path, "{\"CoreSettings\":{\"CoreVersion\":\"8.2\",\"CacheLocation\":" + Newtonsoft.Json.JsonConvert.ToString(_dir) + "},\"Repositories\":{}}");
            return path;
        }

        [Fact]
        public void ArchiveAuditTrail_MovesStoreToDatedNamesWithoutOverwriting()
        {
            var appSettings = WriteAppSettings();
            try
            {
                var store = xDataStorage.GetRepositoryStorageFilePath("AuditTrail");
                // Under Mono, LiteDB now and then leaves a write in the -log file when the store closes;
                // opening the store once more folds it into the store.
                void Write(string key)
                {
                    xDataStorage.Upsert("AuditTrail", new AuditTrailInfo { Key = key });
                    xDataStorage.GetAll<AuditTrailInfo>("AuditTrail");
                }
                // The first -aud moves the store holding a1 to AuditTrail.<day>, and the second,
                // whose name would clash, uses the _1 suffix. The third finds no store to move and
                // adds nothing.
                Write("a1");
                Run("-aud");
                Write("a2");
                Run("-aud");
                Run("-aud");

                // Only the two archives remain, so the live store was moved, not copied.
                var names = Directory.GetFiles(Path.Combine(_dir, "AuditTrail")).Select(Path.GetFileName).OrderBy(x => x).ToList();
                var day = DateTime.Now.ToString("yyyyMMdd");
                Assert.Equal(new[] { $"AuditTrail.{day}", $"AuditTrail.{day}_1" }, names);
                // each archive is a whole store: the records written before it are read back from it
                var archived = names.Select(n => Driver<AuditTrailInfo>("AuditTrail", Path.Combine(_dir, "AuditTrail", n)).GetAll().Select(a => a.Key).ToArray());
                // Keys come back upper-cased from the archives.
                Assert.Equal(new[] { new[] { "A1" }, new[] { "A2" } }, archived);
            }
            finally { File.Delete(appSettings); }
        }

        [Fact]
        public void UpgradeData_RefreshesEveryOutdatedModel()
        {
            var appSettings = WriteAppSettings();
            try
            {
                var tests = Driver<TestInfo>("Test");
                tests.Upsert(new TestInfo { Key = "t1", Name = "Lead" });
                // The driver is closed before Main runs its own processing.
                tests.CloseDB();
                // Eight models are expected to be reported outdated before the upgrade and none
                // after.
                Assert.Equal(8, new Processor().CheckModels().Count);

                Run("-ud", "yes");

                Assert.Empty(new Processor().CheckModels());
                var version = JObject.Parse(File.ReadAllText(Path.Combine(_dir, "Test", "Test.VersionInfo")));
                Assert.Contains("TestCode", version["PropertyNames"].Values<string>());
                // After the upgrade the VersionInfo lists the TestCode property and no .DbItem
                // files are left in the folder.
                Assert.Empty(Directory.GetFiles(Path.Combine(_dir, "Test"), "*.DbItem"));
            }
            finally { File.Delete(appSettings); }
        }

        [Fact]
        public void NoOption_PrintsHelp()
        {
            // Running with no arguments prints usage text that includes the long option name.
            var output = Run();
            Assert.Contains("Usage:", output);
            Assert.Contains("--archiveAudit", output);
        }

        [Fact]
        public void SafeShutdownRestore_RenamesWebConfigBackWhereNoneStands()
        {
            var site = Path.Combine(_dir, "wwwroot", "site1");
            Directory.CreateDirectory(site);
            File.WriteAllText(Path.Combine(site, "web.config.aldanix"), "a");
            File.WriteAllText(Path.Combine(_dir, "wwwroot", "web.config.aldanix"), "b");
            File.WriteAllText(Path.Combine(_dir, "wwwroot", "web.config"), "live");

            // The folder is walked into subfolders. In site1, where no web.config stands, the
            // backup is renamed back; at the root, the live web.config keeps its content.
            Program.ProcessDirectory(Path.Combine(_dir, "wwwroot"));

            Assert.Equal("a", File.ReadAllText(Path.Combine(site, "web.config")));
            Assert.False(File.Exists(Path.Combine(site, "web.config.aldanix")));
            Assert.Equal("live", File.ReadAllText(Path.Combine(_dir, "wwwroot", "web.config")));
        }

        [Fact]
        public void Driver_UpsertGetDelete_ByUpperCaseKey()
        {
            var d = Driver<TestInfo>("Test");
            // Keys are upper-cased, so "t1" and "T1" are one record: the second upsert replaces
            // the first, and Count stays 1.
            Assert.True(d.Upsert(new TestInfo { Key = "t1", Name = "A" }));
            Assert.True(d.Upsert(new TestInfo { Key = "T1", Name = "B" }));
            // A null item is refused with false, not an exception.
            Assert.False(d.Upsert(null));
            Assert.Equal(1, d.Count());
            Assert.Equal("B", d.Get("t1").Name);
            Assert.True(d.KeyExist("T1"));
            // Delete returns the number removed: 1 the first time, 0 once the record is gone.
            Assert.Equal(1, d.Delete("t1"));
            Assert.Null(d.Get("t1"));
            Assert.Equal(0, d.Delete("t1"));
            d.CloseDB();
        }

        private IDataDriver<TestInfo> Seeded()
        {
            var d = Driver<TestInfo>("Test");
            d.Upsert(new TestInfo { Key = "T1", Name = "Corona Virus PCR", Category = "Virology", DateStarted = new DateTime(2024, 1, 10) });
            d.Upsert(new TestInfo { Key = "T2", Name = "Lipids Panel", Category = "Chemistry", DateStarted = new DateTime(2024, 2, 10) });
            // T3 has no Category and no DateStarted, so it is the record the null, LessEquals and
            // Between cases single out.
            d.Upsert(new TestInfo { Key = "T3", Name = "Lead" });
            return d;
        }

        [Theory]
        [InlineData(FilterOperator.Equals, "category", "Virology", "T1")]
        [InlineData(FilterOperator.Equals, "Category", "Virology|Chemistry", "T1,T2")]
        [InlineData(FilterOperator.NotEqual, "Category", "Virology", "T2,T3")]
        [InlineData(FilterOperator.Contains, "Name", "Virus", "T1")]
        [InlineData(FilterOperator.DoesNotContain, "Name", "Virus", "T2,T3")]
        [InlineData(FilterOperator.StartWith, "Name", "Lip", "T2")]
        [InlineData(FilterOperator.EndWith, "Name", "PCR", "T1")]
        [InlineData(FilterOperator.EndWith, "Name", "d", "T3")]
        [InlineData(FilterOperator.IsNull, "Category", "", "T3")]
        [InlineData(FilterOperator.IsNotNull, "Category", "", "T1,T2")]
        [InlineData(FilterOperator.Greater, "DateStarted", "2024-01-15", "T2")]
        [InlineData(FilterOperator.LessEquals, "DateStarted", "2024-01-10", "T1,T3")]
        [InlineData(FilterOperator.Between, "DateStarted", "2024-01-01|2024-01-31", "T1")]
        [InlineData(FilterOperator.Includes, "Category", "Virology|Chemistry", "T1,T2")]
        public void Driver_FilterBecomesLiteDbQuery(FilterOperator op, string field, string values, string expected)
        {
            var d = Seeded();
            var filter = new FieldFilterInfo { FieldName = field, Operator = (int)op };
            // An empty string stands for no values (IsNull, IsNotNull); otherwise '|' separates
            // several values.
            if (values != "")
                filter.Values.AddRange(values.Split('|'));

            // Per the cases, Equals and Includes with two values match either one, field names
            // ignore case, and LessEquals keeps the bound day. T3 with no DateStarted is returned
            // by LessEquals but not by Greater or Between.
            var result = d.Query(new List<FieldFilterInfo> { filter });

            Assert.Equal(expected, string.Join(",", result.Data.Cast<TestInfo>().Select(x => x.Key).OrderBy(x => x)));
            // TotalItems must equal the number of matches.
            Assert.Equal(expected.Split(',').Length, result.TotalItems);
            d.CloseDB();
        }

        [Fact]
        public void Driver_FiltersAndWithOrChains_PagedAndOrdered()
        {
            var d = Seeded();
            var or = FieldFilterInfo.EqualsValue("Category", "Virology");
            // OrFilter chains an alternative, so a record matching either filter is returned.
            or.OrFilter = FieldFilterInfo.EqualsValue("Name", "Lead");
            Assert.Equal("T1,T3", string.Join(",", d.Query(new List<FieldFilterInfo> { or }).Data.Cast<TestInfo>().Select(x => x.Key).OrderBy(x => x)));
            // An empty filter list returns every record.
            Assert.Equal(3, d.Query(new List<FieldFilterInfo>()).TotalItems);

            var request = new DataRequestFilter { PageNumber = 2, NumberPerPage = 1 };
            request.Filters.Add(FieldFilterInfo.IsNotNull("Category"));
            request.Ordering.Add(new OrderingInfo { FieldName = "name", Direction = "desc" });
            // Two records have a Category. Ordered by name descending (Lipids, then Corona), page
            // 2 of size 1 holds T1, while TotalItems counts the two before paging.
            var page = d.Query(request);
            Assert.Equal(2, page.TotalItems);
            Assert.Equal("T1", page.Data.Cast<TestInfo>().Single().Key);

            request.Filters.Clear();
            // Page 0 returns all three records despite NumberPerPage 1, ordered Lipids, Lead,
            // Corona.
            request.PageNumber = 0;
            Assert.Equal("T2,T3,T1", string.Join(",", d.Query(request).Data.Cast<TestInfo>().Select(x => x.Key)));
            d.CloseDB();
        }

        public class NewItemTest : TestInfo
        {
            /// <summary>
            /// The driver is expected to build new items through this static factory on the record
            /// type.
            /// </summary>
            public static NewItemTest DefaultNewItem() => new NewItemTest { Name = "default" };
        }

        [Fact]
        public void Driver_NewItemComesFromTheRecordsDefaultNewItem()
        {
            Assert.Equal("default", Driver<NewItemTest>("NewItem").GetNewItem().Name);
        }

        [Fact]
        public async System.Threading.Tasks.Task Driver_BackupAndRefresh_BeforeTheStoreIsOpened()
        {
            // Seeding and closing leave a store file on disk for the backup and refresh to use.
            Seeded().CloseDB();

            var d = Driver<TestInfo>("Test");
            // BackupDatabase is not part of IDataDriver, so it is invoked by reflection; it
            // returns a Task of the backup file's path.
            var backup = await (System.Threading.Tasks.Task<string>)d.GetType().GetMethod("BackupDatabase").Invoke(d, new object[] { false });
            Assert.True(File.Exists(backup));
            d.CloseDB();

            d = Driver<TestInfo>("Test");
            await d.RefreshDatabase(new DateTime(2000, 1, 1));
            // After the refresh the three seeded records are still counted.
            Assert.Equal(3, d.Count());
            d.CloseDB();
        }

        [Fact]
        public void Driver_ClientKeyLookups()
        {
            var d = Driver<TestInfo>("Test");
            var t = new TestInfo { Key = "T9", Name = "x" };
            t.UpsertKey("Precision", "P-1");
            t.UpsertKey("Mirth", "M2");
            d.Upsert(t);

            // Lookups take either (client, key) or one "client|key" string, and both parts ignore
            // case. A key under another client, or a longer key such as p-12, is not matched.
            Assert.Equal("T9", d.GetByClientKey("PRECISION", "p-1").Key);
            Assert.Equal("T9", d.GetByClientKey("mirth|m2").Key);
            Assert.Null(d.GetByClientKey("Other", "p-1"));
            Assert.Null(d.GetByClientKey("precision|p-12"));
            d.CloseDB();
        }
    }
}
