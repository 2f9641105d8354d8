/*
 * Builds the program's main window as a two-column table of controls. The role list is fetched
 * from the core once, in the constructor. Each button opens a dialog or starts an async job. The
 * async jobs run through Reported so their errors appear in a message box. Progress objects are
 * created on the UI thread, so their reports update the status label on that thread. Report
 * migration keeps its job list in JobsFile, which lets an interrupted run be resumed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using ALDANIX.AdminApplication.BackupServices;
using ALDANIX.AdminApplication.Forms;
using ALDANIX.AdminApplication.Forms.Migration;
using ALDANIX.Business;
using ALDANIX.Business.Entity;

namespace ALDANIX.AdminApplication
{
    /// <summary>
    /// Opens the program's screens: facilities, forms export, role details, backup restore and
    /// report migration.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// The migration jobs file, in the working directory.
        /// </summary>
        public const string JobsFile = "MigrationJobs.json";

        /// <summary>
        /// Maps each restorable repository name to a typed RestoreFromFile call. The keys also fill
        /// the repository combo box, so a new repository only needs an entry here.
        /// </summary>
        private static readonly Dictionary<string, Func<BackupRestoreService, string, IProgress<BackupRestoreService.BackupProcessing>, Task>> Restores = new()
        {
            ["Users"] = (s, f, p) => s.RestoreFromFile<UserInfo>(f, "Users", p),
            ["Facility"] = (s, f, p) => s.RestoreFromFile<FacilityInfo>(f, "Facility", p),
            ["Form"] = (s, f, p) => s.RestoreFromFile<FormInfo>(f, "Form", p),
            ["BatchUpload"] = (s, f, p) => s.RestoreFromFile<BatchUploadInfo>(f, "BatchUpload", p),
            ["Report"] = (s, f, p) => s.RestoreFromFile<ReportInfo>(f, "Report", p),
        };

        private readonly ComboBox roles = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly ComboBox repos = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly DateTimePicker from = new DateTimePicker { Width = 200 }, to = new DateTimePicker { Width = 200 };
        private readonly Label status = new Label { AutoSize = true };

        public MainForm()
        {
            Text = "ALDANIX Admin";
            ClientSize = new Size(470, 330);
            var panel = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            // A null right cell becomes an empty Label, which keeps every row at two cells so the
            // next row starts in the first column.
            void Row(Control left, Control right)
            {
                panel.Controls.Add(left);
                panel.Controls.Add(right ?? new Label());
            }
            Button Action(string text, EventHandler click)
            {
                var button = new Button { Text = text, Width = 200 };
                button.Click += click;
                return button;
            }

            // Roles are fetched only here, so roles added on the core appear only after the window
            // is opened again.
            roles.Items.AddRange(ALDANIXService.GetAll<RoleInfo>("Role").ToArray());
            repos.Items.AddRange(new List<string>(Restores.Keys).ToArray());
            // With no roles there is no selection, and OpenRole then does nothing.
            roles.SelectedIndex = roles.Items.Count > 0 ? 0 : -1;
            // Index 0 is always valid because Restores has five entries.
            repos.SelectedIndex = 0;
            from.Value = DateTime.Today.AddMonths(-1);

            Row(Action("Assign facilities", (s, e) => new AssignFacilitiesForm().ShowDialog(this)), null);
            Row(Action("Export forms", (s, e) => new FormsExportForm().ShowDialog(this)), null);
            Row(roles, Action("Role details", (s, e) => OpenRole()));
            // The async handler awaits Reported, so an exception is shown instead of escaping the
            // event handler.
            Row(repos, Action("Restore backup file", async (s, e) => await Reported(Restore)));
            Row(from, to);
            Row(Action("Migrate reports", async (s, e) => await Reported(() => Migrate(false))), Action("Resume jobs file", async (s, e) => await Reported(() => Migrate(true))));
            Row(status, null);
            panel.SetColumnSpan(status, 2);
            Controls.Add(panel);
        }

        private void OpenRole()
        {
            if (roles.SelectedItem is RoleInfo role)
            {
                // The role is fetched again by key, so the dialog edits the stored copy rather
                // than the one loaded into the list.
                new RoleDetailsForm { RoleInfo = ALDANIXService.GetEntity<RoleInfo>("Role", role.Key) }.ShowDialog(this);
            }
        }

        /// <summary>
        /// Shows the error of an async action as Program reports failing actions; its
        /// Application.ThreadException hook never sees these.
        /// </summary>
        private async Task Reported(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception exc)
            {
                // Any exception, including a failed login or a failed web call, ends the action
                // with its message shown.
                MessageBox.Show(this, exc.Message, "ALDANIX Admin");
            }
        }

        private async Task Restore()
        {
            var dialog = new OpenFileDialog { Filter = "JSON|*.json|All files|*.*" };
            // Cancelling the file dialog, or having no repository selected, does nothing.
            if (repos.SelectedItem is string repo && dialog.ShowDialog(this) == DialogResult.OK)
            {
                var progress = new Progress<BackupRestoreService.BackupProcessing>(p => status.Text = $"Restored {p.Current} of {p.Total} bytes");
                // The repository name picks the typed restore call from Restores.
                await Restores[repo](new BackupRestoreService(), dialog.FileName, progress);
                // Posted, so it follows the progress reports still queued.
                BeginInvoke(new Action(() => status.Text = $"{repo} restored from {dialog.FileName}"));
            }
        }

        /// <summary>
        /// Finds the reports between the two dates (or loads the saved jobs), moves each one, and
        /// keeps the jobs file up to date.
        /// </summary>
        private async Task Migrate(bool resume)
        {
            // EndDate is midnight after the "to" day, so choosing 1 Mar to 31 Mar gives a range
            // from 1 Mar 00:00 to 1 Apr 00:00, which covers all of 31 Mar.
            var helper = new ReportMigrationHelper { StartDate = from.Value.Date, EndDate = to.Value.Date.AddDays(1) };
            if (resume)
            {
                helper.LoadFromJobsFile(JobsFile);
                // A resumed run reloads the saved jobs and drops those already finished, so they
                // are not moved twice.
                helper.RemoveDoneJobs();
            }
            else
            {
                await helper.FilterReport();
                helper.AddJobs();
            }
            // The job list is saved before any report is moved, so a run that stops partway still
            // leaves a file to resume from.
            helper.SaveJobsToFile(JobsFile);
            await helper.Migrate(new Progress<MigrationJob>(j => status.Text = $"{j.ReportId}: {j.Status} {j.ErrorMessage}"));
            // Saved again to record each job's final status.
            helper.SaveJobsToFile(JobsFile);
            // Posted, like the restore message, so it follows any queued progress reports; it
            // counts the jobs whose status is Done.
            BeginInvoke(new Action(() => status.Text = $"{helper.Jobs.FindAll(j => j.Status == MigrationJobStatus.Done).Count} of {helper.Jobs.Count} reports moved"));
        }
    }
}
