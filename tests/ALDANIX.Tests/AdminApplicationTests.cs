/*
 * Drives the admin application's forms and services end to end against a CoreStandIn whose data
 * folder holds one JSON file per repository. Each test first calls Core, which seeds those files,
 * points the static ALDANIXService settings at the CoreStandIn and logs in, so anything built
 * afterwards talks to it. Assertions read the files back through Stored. Forms are shown and their
 * private controls fetched by reflection with F, then driven with Click, Tick and Press. A Dialogs
 * instance answers the modal windows those clicks open, since each modal window holds the click
 * until it closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using ALDANIX.AdminApplication;
using ALDANIX.AdminApplication.BackupServices;
using ALDANIX.AdminApplication.Forms;
using ALDANIX.AdminApplication.Forms.Migration;
using ALDANIX.Business;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ALDANIX.Tests
{
    /// <summary>
    /// The admin program's jobs through its own forms and services against the core stand-in (under Xvfb).
    /// </summary>
    public class AdminApplicationTests
    {
        /// <summary>
        /// Written to users.json by Core. The first test expects only alice and bob, both with
        /// Status 9, in the user grid, so carol with Status 6 and the key-less sync entry are left
        /// out. Only alice starts with a facility, F3, and a password that updates must keep.
        /// </summary>
        static readonly object[] Users =
        {
            new { UserName = "sync", Password = "sync-pass" },
            new { Key = "U1", UserName = "alice", Status = 9, Department = "Micro", AssociatedFacilities = new[] { "F3" }, FacilityKey = "F3", Password = "a" },
            new { Key = "U2", UserName = "bob", Status = 9, Department = "Chem", AssociatedFacilities = new string[0] },
            new { Key = "U3", UserName = "carol", Status = 6, AssociatedFacilities = new string[0] },
        };
        /// <summary>
        /// Only F1 and F2 are expected in the facility grid: F3 differs by InternalStatus 1 and F4
        /// by InternalType 1. The cities feed the filter check, where the upper-case RUT must match
        /// Rutland.
        /// </summary>
        static readonly object[] Facilities =
        {
            new { Key = "F1", Name = "North Clinic", City = "Burlington", InternalStatus = 5, InternalType = 4 },
            new { Key = "F2", Name = "South Clinic", City = "Rutland", InternalStatus = 5, InternalType = 4 },
            new { Key = "F3", Name = "Old Clinic", City = "Barre", InternalStatus = 1, InternalType = 4 },
            new { Key = "F4", Name = "Submitter Co", City = "Barre", InternalStatus = 5, InternalType = 1 },
        };

        /// <summary>
        /// users.json is always written, then one file per repos entry named after its key, which
        /// Stored later reads back by the same name. Settings are replaced before Login, and both
        /// are static, so every form created afterwards in the test uses this core.
        /// </summary>
        static CoreStandIn Core(Dictionary<string, object> repos)
        {
            var core = new CoreStandIn(folder =>
            {
                File.WriteAllText(Path.Combine(folder, "users.json"), JsonConvert.SerializeObject(Users));
                foreach (var kv in repos) File.WriteAllText(Path.Combine(folder, kv.Key + ".json"), JsonConvert.SerializeObject(kv.Value));
            });
            ALDANIXService.Settings = new SyncSettings { CoreLocation = core.Url, CoreUser = core.User, CorePass = core.Password };
            ALDANIXService.Login();
            return core;
        }

        /// <summary>
        /// Re-reads the whole repository file, so it sees what the forms saved; First throws if no
        /// record has the key, which fails the test.
        /// </summary>
        static JObject Stored(CoreStandIn core, string file, string key) =>
            JArray.Parse(File.ReadAllText(Path.Combine(core.DataFolder, file + ".json"))).OfType<JObject>().First(o => (string)o["Key"] == key);

        /// <summary>
        /// Finds a non-public instance field by name on the object's runtime type; a wrong name
        /// yields a null FieldInfo and a NullReferenceException.
        /// </summary>
        static T F<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Button.PerformClick does nothing unless the button can be selected, which is why each
        /// form test shows its form before clicking.
        /// </summary>
        static void Click(Form form, string button) => F<Button>(form, button).PerformClick();

        /// <summary>
        /// Reads the grid's bound row objects rather than its cells, in data-source order, taking
        /// one string property from each by reflection.
        /// </summary>
        static List<string> Rows(DataGridView grid, string property) =>
            ((IEnumerable)grid.DataSource).Cast<object>().Select(r => (string)r.GetType().GetProperty(property).GetValue(r)).ToList();

        /// <summary>
        /// Sets the flag on every bound row whose property equals value, not just the first;
        /// permission rows use IsChecked, all others Checked.
        /// </summary>
        static void Tick(DataGridView grid, string property, string value) =>
            ((IEnumerable)grid.DataSource).Cast<object>().Where(r => (string)r.GetType().GetProperty(property).GetValue(r) == value).ToList()
                .ForEach(r => r.GetType().GetProperty(r is DashboardPermissionItem ? "IsChecked" : "Checked").SetValue(r, true));

        /// <summary>
        /// Answers the modal windows (message boxes, file and detail dialogs) as they open, in order.
        /// </summary>
        sealed class Dialogs : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks on the UI thread and keeps ticking inside the nested
            /// message loop a modal window runs. It can therefore answer windows that the test's
            /// own click is blocked on.
            /// </summary>
            readonly Timer timer = new Timer { Interval = 50 };
            readonly Queue<Action<Form>> answers;
            /// <summary>
            /// Windows already answered, so a window that is still closing is not matched again on
            /// the next tick.
            /// </summary>
            readonly HashSet<Form> seen = new HashSet<Form>();
            public readonly List<string> Texts = new List<string>();

            public Dialogs(params Action<Form>[] answers)
            {
                this.answers = new Queue<Action<Form>>(answers);
                timer.Tick += (s, e) =>
                {
                    var form = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !seen.Contains(f));
                    // With no answers left, any later windows are left for the code under test.
                    if (form == null || this.answers.Count == 0) return;
                    seen.Add(form);
                    // A message box draws its text itself, from a field of its own.
                    Texts.Add(string.Join(" ", form.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                        .Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(form))));
                    // Answers run in queue order, one for each newly seen window.
                    this.answers.Dequeue()(form);
                };
                timer.Start();
            }

            public void Dispose() => timer.Dispose();
        }

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        /// <summary>
        /// Matches the exact button caption; First throws if no button has it.
        /// </summary>
        static void Press(Form f, string text) => All(f).OfType<Button>().First(b => b.Text == text).PerformClick();

        /// <summary>
        /// Setting DialogResult on a form shown modally closes it with that result.
        /// </summary>
        static readonly Action<Form> Yes = f => f.DialogResult = DialogResult.Yes;

        /// <summary>
        /// Parses the first rich text box as a JSON object, lets the test change it, writes it back
        /// as indented JSON and confirms with OK.
        /// </summary>
        static Action<Form> EditJson(Action<JObject> edit) => f =>
        {
            var box = All(f).OfType<RichTextBox>().First();
            var json = JObject.Parse(box.Text);
            edit(json);
            box.Text = json.ToString();
            Press(f, "OK");
        };

        [Fact]
        public void AssignFacilities_ShowsOpenSamplingFacilitiesAndApprovedUsers_AppendsAndReplaces()
        {
            using (var core = Core(new Dictionary<string, object> { ["Facility"] = Facilities }))
            using (var form = new AssignFacilitiesForm())
            {
                form.Show();
                var facilities = F<DataGridView>(form, "dataGridViewFacilities");
                var users = F<DataGridView>(form, "dataGridViewUsers");
                Assert.Equal(new[] { "F1", "F2" }, Rows(facilities, "Key"));
                Assert.Equal(new[] { "alice", "bob" }, Rows(users, "UserName"));

                // The upper-case RUT finds Rutland, so the facility filter must ignore case; the
                // user filter is checked the same way, with lower-case chem against bob's Chem.
                F<TextBox>(form, "textBoxFilterFacility").Text = "RUT";
                Click(form, "buttonFilterFacility");
                Assert.Equal(new[] { "F2" }, Rows(facilities, "Key"));
                F<TextBox>(form, "textBoxUsersFilter").Text = "chem";
                Click(form, "buttonFilterUser");
                Assert.Equal(new[] { "bob" }, Rows(users, "UserName"));
                // Clearing the user filter brings alice back so she can be ticked.
                Click(form, "buttonFilterUserClear");

                Tick(facilities, "Key", "F2");
                Tick(users, "UserName", "alice");
                // Append opens two modal windows, each answered Yes. alice keeps F3 and gains F2
                // after it, and her stored Password "a" is unchanged.
                using (new Dialogs(Yes, Yes)) Click(form, "buttonAppend");
                var alice = Stored(core, "users", "U1");
                Assert.Equal(new[] { "F3", "F2" }, alice["AssociatedFacilities"].ToObject<string[]>());
                Assert.Equal("a", (string)alice["Password"]);

                // Replace runs with no new ticks. alice then holds F2 alone, which also becomes
                // her FacilityKey, and bob, never ticked, stays empty.
                using (new Dialogs(Yes, Yes)) Click(form, "buttonReplace");
                alice = Stored(core, "users", "U1");
                Assert.Equal(new[] { "F2" }, alice["AssociatedFacilities"].ToObject<string[]>());
                Assert.Equal("F2", (string)alice["FacilityKey"]);
                Assert.Empty(Stored(core, "users", "U2")["AssociatedFacilities"]);
            }
        }

        [Fact]
        public void AssignFacilities_ReplaceWithNoFacilityTicked_LeavesTheCoreUnchanged()
        {
            using (var core = Core(new Dictionary<string, object> { ["Facility"] = Facilities }))
            using (var form = new AssignFacilitiesForm())
            {
                form.Show();
                Tick(F<DataGridView>(form, "dataGridViewUsers"), "UserName", "alice");
                // The raw file text is kept so the last check proves nothing at all was written.
                var before = File.ReadAllText(Path.Combine(core.DataFolder, "users.json"));
                using (var dialogs = new Dialogs(Yes))
                {
                    Click(form, "buttonReplace");
                    // The one queued answer closes the warning whose text is checked here.
                    Assert.Contains("select at lease one facility", dialogs.Texts.Single());
                }
                Assert.Equal(before, File.ReadAllText(Path.Combine(core.DataFolder, "users.json")));
            }
        }

        [Fact]
        public void FormsExport_WritesSortedFieldKeysAndOneLabelRowPerModel()
        {
            // Fields is stored as a JSON string. M1 labels dob and patientName; M2 labels
            // patientName as Name and gives specimen no label.
            var models = new[]
            {
                new { Key = "M1", Name = "Patient model", Fields = JsonConvert.SerializeObject(new { patientName = new { Options = new { Label = "Patient name" } }, dob = new { Options = new { Label = "Date of birth" } } }) },
                new { Key = "M2", Name = "Order model", Fields = JsonConvert.SerializeObject(new { patientName = new { Options = new { Label = "Name" } }, specimen = new { Type = "lookup" } }) },
            };
            // FRM3 refers to model MX, which does not exist, and the grid is expected to leave it
            // out.
            var forms = new[] { new { Key = "FRM1", Name = "Patient form", ModelKey = "M1" }, new { Key = "FRM2", Name = "Order form", ModelKey = "M2" }, new { Key = "FRM3", Name = "Orphan", ModelKey = "MX" } };
            var csv = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            using (var core = Core(new Dictionary<string, object> { ["FormModel"] = models, ["Form"] = forms }))
            using (var form = new FormsExportForm())
            {
                form.Show();
                var grid = F<DataGridView>(form, "dataGridView1");
                Assert.Equal(new[] { "FRM1", "FRM2" }, Rows(grid, "FormKey"));
                ((IEnumerable)grid.DataSource).Cast<object>().ToList().ForEach(r => r.GetType().GetProperty("Selected").SetValue(r, true));
                // The save dialog is filled by typing the temporary path into the combo box whose
                // text is FomsKeys, then pressing Save.
                using (new Dialogs(f => { All(f).OfType<ComboBox>().First(c => c.Text == "FomsKeys").Text = csv; Press(f, "Save"); }))
                {
                    // The folder is then opened with explorer.exe, which Linux lacks.
                    try { Click(form, "button1"); } catch (Win32Exception) { }
                }
                // The header lists all field keys sorted: dob, patientName, specimen. Each model
                // row gives its label per key or a blank, so Order model has a blank dob, Name,
                // and a blank specimen, since specimen has no Options.Label.
                Assert.Equal(new[] { "FIELD-MODEL:,dob,patientName,specimen", "Patient model,Date of birth,Patient name,", "Order model,,Name," }, File.ReadAllLines(csv));
                File.Delete(csv);
            }
        }

        [Fact]
        public void RoleDetails_OverrideRequestTickItemsEditTileAndMenuItemSave_ChangesRoleAndDashboardOnTheCore()
        {
            // Tiles are stored as objects but menu items as JSON strings, which is why the menu
            // title is parsed from a string at the end.
            var tiles = new[] { new { Key = "T1", Title = "Open orders", GridViewKey = "G1" }, new { Key = "T2", Title = "Patients", GridViewKey = "G1" } };
            var menu = new[] { new { Key = "MN1", Title = "Reports", State = "reports" } };
            var repos = new Dictionary<string, object>
            {
                ["DashboardPage"] = new[] { new { Tiles = tiles.Select(t => new { t.Key, Item = t }), Menu = menu.Select(m => new { m.Key, Item = JsonConvert.SerializeObject(m) }) } },
                ["DataRequest"] = new[] { new { Key = "DR1", RepoName = "Sample" }, new { Key = "DR2", RepoName = "Patient" } },
                ["GridView"] = new[] { new { Key = "G1", Title = "Specimens" } },
                ["Form"] = new[] { new { Key = "FRM1", Name = "Patient form" } },
                ["Role"] = new[] { new { Key = "R1", Name = "Clinic user", DashboardItemPermissions = new[] { new { UniqueId = "T1", HasAccess = true } } } },
            };
            using (var core = Core(repos))
            using (var form = new RoleDetailsForm { RoleInfo = ALDANIXService.GetEntity<RoleInfo>("Role", "R1") })
            {
                form.Show();
                var requests = F<DataGridView>(form, "dataGridViewRequests");
                // Row 0 is DR1, the request the override edits; its Filters receive one
                // FacilityKey entry with value F1.
                requests.Rows[0].Selected = true;
                using (new Dialogs(EditJson(j => j["Filters"] = JArray.FromObject(new[] { new { FieldName = "FacilityKey", Operator = 2, Values = new[] { "F1" } } }))))
                    F<ToolStripMenuItem>(form, "overrideToolStripMenuItem").PerformClick();

                // T2 and MN1 are granted by ticking; T1 is already granted by the seeded role.
                Tick(F<DataGridView>(form, "dataGridViewTilePermissions"), "Key", "T2");
                Tick(F<DataGridView>(form, "dataGridViewMenuItemsPermissions"), "Key", "MN1");
                var tileGrid = F<DataGridView>(form, "dataGridViewTilePermissions");
                tileGrid.Rows.Cast<DataGridViewRow>().First(r => ((DashboardPermissionItem)r.DataBoundItem).Key == "T2").Selected = true;
                // The selected tile T2 is retitled Patient list in its dialog, then menu item MN1
                // is retitled Billing.
                using (new Dialogs(EditJson(j => j["Title"] = "Patient list")))
                    F<ToolStripMenuItem>(form, "toolStripMenuItem1").PerformClick();
                F<DataGridView>(form, "dataGridViewMenuItemsPermissions").Rows[0].Selected = true;
                using (new Dialogs(EditJson(j => j["Title"] = "Billing")))
                    F<ToolStripMenuItem>(form, "toolStripMenuItem2").PerformClick();

                // button2 writes pipe-separated rows pairing each title with its key, with T2
                // already under its new title, plus the overridden DR1. button3 rewrites the box
                // with a view that has a "Role: Clinic user" line.
                Click(form, "button2");
                var summary = F<RichTextBox>(form, "richTextBoxDescription").Text;
                Assert.Contains("|Open orders|T1|", summary);
                Assert.Contains("|Patient list|T2|", summary);
                Assert.Contains("|Billing|MN1|", summary);
                Assert.Contains("|DR1|", summary);

                Click(form, "button3");
                Assert.Contains("Role: Clinic user", F<RichTextBox>(form, "richTextBoxDescription").Lines);

                // Saving updates both Role and DashboardPage: permissions keep the order T1, T2,
                // MN1, and the edited titles land in the page's tiles and menu.
                Click(form, "buttonSave");
                var role = Stored(core, "Role", "R1").ToObject<RoleInfo>();
                Assert.Equal(new[] { "T1", "T2", "MN1" }, role.DashboardItemPermissions.Select(p => p.UniqueId));
                var request = role.OverwrittenDataRequests.Single();
                Assert.Equal("DR1", request.Key);
                Assert.Equal("F1", request.Filters.Single().Values.Single().ToString());
                var page = JArray.Parse(File.ReadAllText(Path.Combine(core.DataFolder, "DashboardPage.json"))).Single();
                Assert.Equal(new[] { "Open orders", "Patient list" }, page["Tiles"].Select(t => (string)t["Item"]["Title"]));
                Assert.Equal("Billing", (string)JObject.Parse((string)page["Menu"].Single()["Item"])["Title"]);
            }
        }

        [Fact]
        public async Task BackupRestore_PostsEachRecordOfTheFileIntoTheRepository()
        {
            // Each record carries a fresh Id; the assertions expect the restore to store
            // Guid.Empty in its place.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, JsonConvert.SerializeObject(new[] { new { Key = "F7", Name = "Lake Clinic", City = "Stowe", Id = Guid.NewGuid() }, new { Key = "F8", Name = "Hill Clinic", City = "Barre", Id = Guid.NewGuid() } }));
            using (var core = Core(new Dictionary<string, object> { ["Facility"] = Facilities }))
            {
                await new BackupRestoreService().RestoreFromFile<FacilityInfo>(file, "Facility");
                Assert.Equal("Stowe", (string)Stored(core, "Facility", "F7")["City"]);
                Assert.Equal(Guid.Empty.ToString(), (string)Stored(core, "Facility", "F8")["Id"]);
                // 4 seeded facilities plus F7 and F8 gives 6.
                Assert.Equal(6, ALDANIXService.GetAllFacilities().Count);
            }
            File.Delete(file);
        }

        [Fact]
        public async Task ReportMigration_MovesTheReportsBetweenTwoDates_JobsFileSavedAndLoaded()
        {
            // Only RP1 and RP2 fall between StartDate and EndDate; RP3's stamp is earlier.
            var reports = new[] { new { Key = "RP1", Stamp = "2026-03-02T10:00:00Z" }, new { Key = "RP2", Stamp = "2026-03-10T10:00:00Z" }, new { Key = "RP3", Stamp = "2025-12-01T10:00:00Z" } };
            var jobsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
            using (var core = Core(new Dictionary<string, object> { ["Report"] = reports }))
            {
                var helper = new ReportMigrationHelper { StartDate = new DateTime(2026, 3, 1), EndDate = new DateTime(2026, 4, 1) };
                await helper.FilterReport();
                Assert.Equal(new[] { "RP1", "RP2" }, helper.Reports.Select(r => r.Key));
                helper.AddJobs();
                helper.SaveJobsToFile(jobsFile);

                // A fresh helper knows the jobs only through the saved file.
                var resumed = new ReportMigrationHelper();
                resumed.LoadFromJobsFile(jobsFile);
                await resumed.Migrate();
                Assert.All(resumed.Jobs, j => Assert.Equal(MigrationJobStatus.Done, j.Status));
                Assert.True((bool)Stored(core, "Report", "RP1")["MovedToS3"]);
                // RP3 was never migrated, so it has no MovedToS3 field at all.
                Assert.Null(Stored(core, "Report", "RP3")["MovedToS3"]);
                resumed.RemoveDoneJobs();
                Assert.Empty(resumed.Jobs);
            }
            File.Delete(jobsFile);
        }

        [Fact]
        public async Task ReportMigration_AFailingMoveIsTriedThreeTimesThenMarkedFailed()
        {
            using (var core = Core(new Dictionary<string, object> { ["Report"] = new[] { new { Key = "RP1" } } }))
            {
                var helper = new ReportMigrationHelper();
                // GONE has no record on the core, so its move fails while RP1's succeeds.
                helper.AddJob(new ReportInfo { Key = "GONE" });
                helper.AddJob(new ReportInfo { Key = "RP1" });
                var reported = new List<MigrationJob>();
                // SyncProgress reports on the calling thread, unlike Progress<T>, which posts
                // through the captured synchronization context. The list is therefore complete
                // when Migrate returns.
                await helper.Migrate(new SyncProgress(reported.Add));
                Assert.Equal(new[] { MigrationJobStatus.Failed, MigrationJobStatus.Done }, reported.Select(j => j.Status).ToArray());
                Assert.Equal("No report GONE", reported[0].ErrorMessage);
                // Three log lines naming GONE show three attempts before the job was marked
                // Failed.
                Assert.Equal(3, File.ReadAllLines(Path.Combine(core.DataFolder, "outside.log")).Count(l => l.Contains("GONE")));
                helper.RemoveDoneJobs();
                // RemoveDoneJobs drops RP1 and keeps only the failed job.
                Assert.Equal("GONE", helper.Jobs.Single().ReportId);
            }
        }

        sealed class SyncProgress : IProgress<MigrationJob>
        {
            readonly Action<MigrationJob> report;
            public SyncProgress(Action<MigrationJob> report) { this.report = report; }
            public void Report(MigrationJob value) => report(value);
        }
    }
}
