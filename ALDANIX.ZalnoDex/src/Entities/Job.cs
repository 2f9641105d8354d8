/*
 * Mirrors jobs from the JOB_HEADER table into the core service as Job entities and attaches report
 * files found under the report watch directory. The single-record path (GetALDANIXModel) and the
 * two paged scans first turn a row into a JobInfo with ConvertToALDANIX. ConvertToALDANIX reuses
 * the stored job of the same name, drops canceled jobs and resolves the customer facility.
 * GetReportsForJob then finds the matching PDF files, and AddReportsToJob uploads them and saves
 * the job. The Fix methods are maintenance passes over jobs and reports already in the core. The
 * class keeps no state of its own; settings and the core connection are read from Globals on each
 * use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Entity.Environmental;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using ALDANIX.Business;
using ALDANIX.Business.Journals;
using System.IO;

namespace ALDANIX.ZalnoDex.Entities
{
    public class Job : IEntity
    {
        private AppSettings Settings => Globals.Settings;
        private ICoreConnection Core => Globals.Core;
        private SyncSettings SyncSettings => Globals.SyncSettings;
        /// <summary>
        /// Source table name, used in the paging and lookup queries and in the logger name of
        /// GetEachRecord.
        /// </summary>
        private string SMEntityName => "JOB_HEADER";

        /// <summary>
        /// Accepts and ignores the JSON and reports success without writing anything; UpdateItem
        /// below behaves the same way.
        /// </summary>
        public MessageResponse AddNewItem(string itemJson)
        {
            return new MessageResponse() { Result = true };
        }

        public MessageResponse UpdateItem(string origRec, string itemJson)
        {
            return new MessageResponse() { Result = true };
        }

        /// <summary>
        /// Reads the job whose trimmed JOB_NAME equals the journal key and returns the stored job
        /// with its reports attached. Returns null when no row exists, when the conversion skips
        /// the job, or when the core save returns nothing. Only the first matching row is used.
        /// </summary>
        public object GetALDANIXModel(SyncIndex journal)
        {
            var key = journal.GetKey(Globals.KeyName);
            DataTable dt = GetRecords("JOB_NAME", key);
            if (dt.Rows.Count < 1)
                return null;

            // ConvertToALDANIX returns null for a canceled job (after removing any existing
            // portal copy) or when the customer has no facility record, so nothing is saved or
            // attached in those cases.
            JobInfo job = ConvertToALDANIX(dt.Rows[0]);
            if (job == null)
                return null;

            // A job that already has a Key is used as converted; only a newly created job is
            // replaced by the copy the core returns.
            var savedJob = job;

            // An empty Key means ConvertToALDANIX found no stored job with this name. The job is
            // therefore created first, and the returned copy carries the Key that the reports are
            // attached to.
            if (string.IsNullOrEmpty(job.Key))
            {
                var jo = Core.AddOrUpdateEntityItem("Job", job);

                if (jo == null)
                    return null;

                 savedJob = jo.ToObject<JobInfo>();
            }

           // Runs for new and existing jobs alike. AddReportsToJob ends by saving the job, so the
           // freshly converted fields of an existing job are persisted here too, unless the
           // facility lookup fails.
           GetReportsForJob(savedJob);
            return savedJob;
        }

        /// <summary>
        /// Builds a file-name prefix from the facility's LIMS key and the job name, then collects
        /// every PDF under the watch directory, at any depth, that starts with it. For example,
        /// facility key F7 and job J100 give the pattern F7_J100*.pdf, which matches F7_J100.pdf
        /// and sub\F7_J100A.pdf.
        /// </summary>
        public void GetReportsForJob(JobInfo job)
        {
            Newtonsoft.Json.Linq.JObject f = Core.GetEntityItem("Facility", job.FacilityKey);
            if (f == null)
            {
                return;
            }

            FacilityInfo facility = f.ToObject<FacilityInfo>();

            var reportPath = string.Format("{0}_{1}", facility.GetKey(Globals.KeyName), job.Name);

            string[] fileEntries = Directory.GetFiles(Settings.ReportWatchDirectory, String.Format("{0}*.pdf", reportPath), SearchOption.AllDirectories);

            AddReportsToJob(job, fileEntries);
        }

        /// <summary>
        /// Walks the whole table newest first in windows of 200 rows (1–200, then 201–400, and so
        /// on). Each row is converted, handed to the callback and then given its reports. A failure
        /// on one row is logged with its JOB_NAME and the scan moves on.
        /// </summary>
        public void GetEachRecord(Action<object> processRecord)
        {

            Logger l = new Logger(string.Format("{0}.GetEachRecord-{1}", this.SMEntityName, Guid.NewGuid().ToString()), true);

            int startIndex = 1;
            int endIndex = 200;
            // Declared outside the try so the catch can name the row that failed.
            string currentSampleID = string.Empty;
            string sql = string.Format("Select * From {0} WITH (NOLOCK)", SMEntityName);

            while (true)
            {

                DataTable table = DataAccess.GetPageDataTable(sql, null, startIndex, endIndex, "DATE_CREATED DESC");
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        currentSampleID = row["JOB_NAME"].DbNullToNull()?.ToString();
                        var job = ConvertToALDANIX(row);

                        if (job != null)
                        {
                            // The callback runs before GetReportsForJob, so it sees the job
                            // without the reports found in this pass.
                            processRecord(job);
                            GetReportsForJob(job);
                        }
                    }
                    catch (Exception ex)
                    {
                        l.LogError(string.Format("ERROR With {0} ----- {1}", currentSampleID, ex.ToString()));
                    }

                }

                // The loop ends on the first window with fewer than 100 rows; an empty window also
                // ends it.
                if (table.Rows.Count < 100)
                    break;

                startIndex = endIndex + 1;
                endIndex = endIndex + 200;
            }


        }

        /// <summary>
        /// Same per-row handling as GetEachRecord, limited to rows whose column equals the value
        /// exactly, with no trimming as in GetRecords. The column name is bracket-quoted and single
        /// quotes in the value are doubled, so O'Neil becomes 'O''Neil'.
        /// </summary>
        public void GetEachQueriedRecord(string fieldName, string value, Action<object> processRecord)
        {
            Logger l = new Logger(string.Format("Job.GetEachRecord-{0}", Guid.NewGuid().ToString()), true);
            int startIndex = 1;
            int endIndex = 200;
            string currentSampleID = string.Empty;

            string sql = string.Format("Select * From {0} WITH (NOLOCK) Where {1} = '{2}'", SMEntityName, QuoteIdentifier(fieldName), value?.Replace("'", "''"));

            while (true)
            {
                DataTable table = DataAccess.GetPageDataTable(sql, null, startIndex, endIndex, "DATE_CREATED DESC");
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        currentSampleID = row["JOB_NAME"].DbNullToNull()?.ToString();
                        var job = ConvertToALDANIX(row);

                        if (job != null)
                        {
                            processRecord(job);
                            GetReportsForJob(job);
                        }
                    }
                    catch (Exception ex)
                    {
                        l.LogError(string.Format("ERROR With {0} ----- {1}", currentSampleID, ex.ToString()));
                    }

                }

                // Here the loop stops on the first window with fewer than 99 rows.
                if (table.Rows.Count < 99)
                    break;
                startIndex = endIndex + 1;
                endIndex = endIndex + 200;
            }
        }

        /// <summary>
        /// Matches the column after trimming spaces on both sides, so a stored ' J100 ' matches
        /// J100. A null value formats as an empty literal ''.
        /// </summary>
        public DataTable GetRecords(string fieldName, string value)
        {
            return DataAccess.GetDataTable(string.Format("Select * From {0} With (NOLOCK) Where RTRIM(LTRIM({1})) = '{2}'", SMEntityName, QuoteIdentifier(fieldName), value?.Replace("'", "''")));
        }

        /// <summary>
        /// Doubles any closing bracket so it cannot end the identifier early: a]b becomes [a]]b],
        /// and null gives [].
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name?.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Uploads each file not yet linked to the job as a Reporting item and records its new key
        /// in job.Reports under the file's base name. It then saves the job whether or not anything
        /// was added.
        /// </summary>
        private void AddReportsToJob(JobInfo job, string[] reportPaths)
        {
            foreach (string reportFile in reportPaths)
            {
                var reportName = Path.GetFileNameWithoutExtension(reportFile);
                var fileTypeWithDot = Path.GetExtension(reportFile);
                var fileName = Path.GetFileName(reportFile);

                // A file is skipped if its base name is already in job.Reports, either exactly or
                // ignoring case. It is also skipped if a Reporting item already carries its full
                // file name as LIMS key, which stops a second upload when the job's map lacks the
                // entry.
                if (job.Reports.ContainsKey(reportName) != true && 
                    job.Reports.Keys.FirstOrDefault(x => x.ToUpper() == reportName.ToUpper()) == null &&
                    Core.GetEntityItemByLimsKey("Reporting", Globals.KeyName, fileName) == null
                    )
                {
                    ReportInfo report = new ReportInfo();
                    report.AttachedToEntity = "Job";
                    report.AttachedToKey = job.Key;
                    report.Name = reportName;


                    // The file's UTC creation time serves as both the creation and the received
                    // date.
                    var date = File.GetCreationTimeUtc(reportFile);
                    report.CreationDate = date;
                    report.DateReceived = date;
                    report.FileType = fileTypeWithDot;
                    // The file name with its extension becomes the LIMS key, which the duplicate
                    // check above looks up.
                    report.UpsertKey(Globals.KeyName, fileName);
                    report.AttachmentFileBytes = File.ReadAllBytes(reportFile);
                    report.FacilityKey = job.FacilityKey;
                    // A report counts as old unless its file was created within the last two days.
                    report.IsOld = true;

                    if (report.CreationDate > DateTime.Now.AddDays(-2))
                    {
                        report.IsOld = false;
                    }

                    var reportResult = Core.AddOrUpdateEntityItem("Reporting", report);
                    ReportInfo newReport = reportResult.ToObject<ReportInfo>();

                    // Recording the name here makes a later file with the same base name, for
                    // example in another subfolder, fail the first check of this loop.
                    job.Reports.Add(report.Name, newReport.Key);
                }
            }

            Core.AddOrUpdateEntityItem("Job", job);
        }

        private Dictionary<string, object> ConvertToSampleManager(JobInfo item)
        {
            var tableData = new Dictionary<string, object>();

            return tableData;
        }

        /// <summary>
        /// Starts from the first stored job with the same Name, so its Key and any field not set
        /// below survive the update.
        /// </summary>
        private JobInfo ConvertToALDANIX(DataRow row)
        {
            JobInfo jobInfo = new JobInfo();

            bool checkForRemove = false;

            var name = Convert.ToString(row["JOB_NAME"].DbNullToNull());
            var jobs = Core.GetEntityData<JobInfo>("Job", "Name", name);

            if (jobs != null && jobs.Any())
            {
                jobInfo = jobs.First();
                checkForRemove = true;
            }

            // Status is worked out first, so a canceled job stops here before any other column is
            // read.
            jobInfo.Status = Common.ConvertJobStatus(Convert.ToString(row["JOB_STATUS"].DbNullToNull())?.Trim());
            if (jobInfo.Status == "Canceled")
            {
                if (checkForRemove)
                {
                    Core.RemoveEntityItem("Job", jobInfo.Key);
                }

                return null;
            }

            jobInfo.UpsertKey(Globals.KeyName, name);
            jobInfo.Name = name;
            jobInfo.Description = Convert.ToString(row["BROWSE_DESCRIPTION"].DbNullToNull())?.Trim();
            jobInfo.Status = Common.ConvertJobStatus(Convert.ToString(row["JOB_STATUS"].DbNullToNull())?.Trim());
            jobInfo.AuthorizationNotes = Convert.ToString(row["AUTHORISATION_NOTES"].DbNullToNull())?.Trim();
            jobInfo.AuthorizedBy = Convert.ToString(row["AUTHORISER"].DbNullToNull())?.Trim();
            // Convert.ToDateTime turns null into DateTime.MinValue, so these dates become MinValue
            // when the column is NULL. DateCompleted and DateStarted stay null instead.
            jobInfo.DateAuthorized = Convert.ToDateTime(row["DATE_AUTHORISED"].DbNullToNull());
            jobInfo.DateCompleted = row["DATE_COMPLETED"].DbNullToNull() == null ? (DateTime?)null : Convert.ToDateTime(row["DATE_COMPLETED"]);
            jobInfo.DateCreated = Convert.ToDateTime(row["DATE_CREATED"].DbNullToNull());
            jobInfo.DateReceived = Convert.ToDateTime(row["DATE_RECEIVED"].DbNullToNull());
            jobInfo.DateStarted = row["DATE_TO_START"].DbNullToNull() == null ? (DateTime?)null : Convert.ToDateTime(row["DATE_TO_START"]);
            jobInfo.Lot = Convert.ToString(row["BROWSE_DESCRIPTION"].DbNullToNull())?.Trim();
            // A NULL count becomes 0.
            jobInfo.NumberOfSamples = Convert.ToInt32(row["SAMPLES_TO_DO"].DbNullToNull());
            jobInfo.Submitter = Convert.ToString(row["SUBMITTER_OPER"].DbNullToNull())?.Trim();
            jobInfo.Group = Convert.ToString(row["GROUP_ID"].DbNullToNull())?.Trim();
            jobInfo.Template = Convert.ToString(row["SAMPLE_TEMPLATE"].DbNullToNull())?.Trim();
            // Lot is assigned twice, and this LOT_ID value is the one kept.
            jobInfo.Lot = Convert.ToString(row["LOT_ID"].DbNullToNull())?.Trim();
            jobInfo.PurchaseOrder = Convert.ToString(row["PO_NUMBER"].DbNullToNull())?.Trim();

            // Stamp takes the completion date when there is one, otherwise the start date. With
            // neither, it keeps whatever the stored job or a new JobInfo holds.
            if (jobInfo.DateStarted.HasValue)
            {
                jobInfo.Stamp = Convert.ToDateTime(jobInfo.DateStarted.DbNullToNull());
            }

            if (jobInfo.DateCompleted.HasValue)
            {
                jobInfo.Stamp = Convert.ToDateTime(jobInfo.DateCompleted.DbNullToNull());
            }

            // Lookup Facility
            string custAbbreviation = Convert.ToString(row["CUSTOMER_ID"].DbNullToNull())?.Trim();
            // The facility supplies FacilityKey and FacilityName, and GetReportsForJob needs the
            // facility to build the report file prefix.
            FacilityInfo client = Common.GetOrAddClientRecord<FacilityInfo>("Facility", custAbbreviation);

            if (client == null)
            {
                    return null;                // Skip since we don't have a FacilityKey.
                                                // This will allow us to force a refresh when the client eventually sends the next change to this record.
            }

            if (client != null)
            {
                jobInfo.FacilityKey = client.Key;
                jobInfo.FacilityName = client.Name;
            }

            return jobInfo;
        }

        /// <summary>
        /// Pages through all stored jobs 50 at a time. For each job with no purchase order it reads
        /// PO_NUMBER from JOB_HEADER by the job's LIMS key, and it saves the job when a non-empty
        /// value comes back. Paging goes on while a page is full, so a total of exactly 100 jobs
        /// ends after a third, empty page.
        /// </summary>
        public void FixJobPONumber()
        {
            int numberPerPage = 50;
            int pg = 1;
                DataRequestFilter filter = new DataRequestFilter();
                filter.NumberPerPage = numberPerPage;
                filter.DataRequestKey = "AllJobs";

                List<object> dt;
            do
            {
                filter.PageNumber = pg;

                dt = Core.GetEntityData(filter).Data;

                foreach (JObject job in dt)
                {
                    JobInfo jobInfo = job.ToObject<JobInfo>();

                    if (string.IsNullOrEmpty(jobInfo.PurchaseOrder))
                    {
                        var key = jobInfo.GetKey(Globals.KeyName);

                        var poNumber = DataAccess.GetSingleValue(string.Format("SELECT PO_NUMBER FROM JOB_HEADER with (NOLOCK) Where JOB_NAME = '{0}'", key?.Replace("'", "''")));

                        if (poNumber != null && !string.IsNullOrEmpty(poNumber.ToString()))
                        {
                            jobInfo.PurchaseOrder = poNumber.ToString();

                            Core.AddOrUpdateEntityItem("Job", jobInfo);
                        }
                    }
                }
                pg++;
            } while (dt.Count() >= numberPerPage);
        }


        /// <summary>
        /// Scans the files directly inside each first-level subfolder of the watch directory and
        /// infers a job name from each file name. It groups the files by jobs that exist in the
        /// core, then passes each group through AddReportsToJob, whose checks skip files already
        /// attached.
        /// </summary>
        public void FixForgotReportsInSubDirectorys()
        {
            Logger l = new Logger("FixForgotReportsInSubDirectorys", true);
          
            int totalReports = 0;

            // The dictionary starts from whatever is cached in that file, keyed by job name, and
            // those groups are processed together with the new findings.
            Dictionary<string, JobReports> _missingReports = FileCache.LoadFromFile<Dictionary<string, JobReports>>(@"C:\Example Vendor\ALDANIX.Core v8\Output\LimsConnect\MissingReports.jobReport");

            foreach (string dir in Directory.GetDirectories(Settings.ReportWatchDirectory))
            {
                l.LogEvent(string.Format("Scanning {0} for reports:", dir));

                foreach (string reportFile in Directory.GetFiles(dir))
                {
                    var reportName = Path.GetFileNameWithoutExtension(reportFile);
                    // The job name is the part after the last underscore, minus trailing letters A
                    // to F, each tested once in that order and ignoring case. For F7_J100CA, the A
                    // check gives J100C and the C check then gives J100.
                    var reportNameSplit = reportName.Split('_');
                    var jobName = reportNameSplit.Last();
                    if (jobName.ToUpper().EndsWith("A")) { jobName = jobName.Substring(0, jobName.Length - 1); }
                    if (jobName.ToUpper().EndsWith("B")) { jobName = jobName.Substring(0, jobName.Length - 1); }
                    if (jobName.ToUpper().EndsWith("C")) { jobName = jobName.Substring(0, jobName.Length - 1); }
                    if (jobName.ToUpper().EndsWith("D")) { jobName = jobName.Substring(0, jobName.Length - 1); }
                    if (jobName.ToUpper().EndsWith("E")) { jobName = jobName.Substring(0, jobName.Length - 1); }
                    if (jobName.ToUpper().EndsWith("F")) { jobName = jobName.Substring(0, jobName.Length - 1); }

                    // A file whose derived name has no stored job is ignored and not counted.
                    JObject j = Core.GetEntityItemByLimsKey("Job", Globals.KeyName, jobName);

                    if (j != null)
                    {
                        JobInfo job = j.ToObject<JobInfo>();
                        l.LogEvent(string.Format(".....Found report for {0}  : {1}", jobName, reportName));
                        JobReports r = new JobReports();
                        // An existing group, including one loaded from the cache, gets the path
                        // appended; otherwise a new group is made with the job just looked up.
                        if (_missingReports.ContainsKey(jobName))
                        {
                            r = _missingReports[jobName];
                            r.ReportPaths.Add(reportFile);
                        }
                        else
                        {
                            r.Job = job;
                            r.ReportPaths.Add(reportFile);
                            _missingReports.Add(jobName, r);
                        }

                        totalReports++;
                    }

                }
                l.LogEvent(string.Format("DONE Scanning {0}", dir));
            }

            l.LogEvent(string.Format("Directorys have been scanned, we found a total of {0} reports to be added: ", totalReports));


            foreach (var kv in _missingReports)
            {
                JobInfo job = kv.Value.Job;
                List<string> paths = kv.Value.ReportPaths;
                l.LogEvent(string.Format("... Adding {0} to Job {1}", paths.Count, kv.Key));

                AddReportsToJob(job, paths.ToArray());
            }

            l.LogEvent("COMPLETED!   WE ARE DONE");

        }

        /// <summary>
        /// Pages through all stored reports 50 at a time and handles each one that has a key under
        /// the hard-coded name. If a report with the same key value already exists under
        /// Globals.KeyName, this one is written to a log file and removed. Otherwise its LimsKey is
        /// rewritten and saved. If a lookup under the old name still finds a report afterwards,
        /// this report is logged and removed.
        /// </summary>
        public void FixReportKeys()
        {
            Logger l = new Logger("FixReportKeys", true);

            int numberPerPage = 50;
            int pg = 1;
            DataRequestFilter filter = new DataRequestFilter();
            filter.NumberPerPage = numberPerPage;
            filter.DataRequestKey = "AllReports";

            while (true)
            {
                filter.PageNumber = pg;

                List<object> dt = Core.GetEntityData(filter).Data;

                foreach (JObject report in dt)
                {
                    ReportInfo reportInfo = report.ToObject<ReportInfo>();

                    if (reportInfo.KeysAsDictionary.ContainsKey("deibel"))
                    {
                        var key = reportInfo.GetKey("deibel");

                        if (Core.GetEntityItemByLimsKey("Reporting", Globals.KeyName, key) != null)
                        {
                            FileCache.DumpToFile($@"C:\Example Vendor\ALDANIX.Core v8\Output\LimsConnect\Logs\{Guid.NewGuid()}.Reporting", reportInfo);
                            l.LogEvent(string.Format("REMOVED Report {0} because it already Exisited: ", reportInfo.Key));
                            Core.RemoveEntityItem("Reporting", reportInfo.Key);

                            continue;
                        }

                        var oldKey = reportInfo.LimsKey;
                        // Replaces only the name inside the <name| marker with Globals.KeyName in
                        // lower case; the rest of the LimsKey is kept.
                        reportInfo.SetLimsKey(oldKey.Replace("<deibel|", string.Format("<{0}|", Globals.KeyName.ToLower())));

                        Core.AddOrUpdateEntityItem("Reporting", reportInfo);

                        l.LogEvent(string.Format("Set Lims Key for Report {0}: ", reportInfo.LimsKey));

                        if (Core.GetEntityItemByLimsKey("Reporting", "deibel", key) != null)
                        {
                            FileCache.DumpToFile($@"C:\Example Vendor\ALDANIX.Core v8\Output\LimsConnect\Logs\{Guid.NewGuid()}.Reporting", reportInfo);
                            l.LogEvent(string.Format("REMOVED Report {0} because it already Exisited: ", reportInfo.Key));
                            Core.RemoveEntityItem("Reporting", reportInfo.Key);
                        }
                    }
                }

                // Ends on the first page with fewer than 50 reports.
                if (dt.Count < 50)
                {
                    break;
                }

                pg++;
            }

            l.LogEvent("COMPLETED!   WE ARE DONE");

        }


        /// <summary>
        /// Pairs a job with the report files found for it and is the value type of the cached
        /// dictionary. ReportPaths starts as an empty list, so paths can be appended at once.
        /// </summary>
        private class JobReports
        {
            public JobInfo Job { get; set; }
            public List<string> ReportPaths { get; set; } = new List<string>();
        }
    }

}
