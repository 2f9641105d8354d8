/*
 * Maps sample rows from the lab database views into SampleInfo entities for the Core system,
 * attaching job, facility, location and test result data, and offers several bulk runners that
 * page through that data. Reads go through DataAccess with SQL built by string interpolation, with
 * text values and column names passed through SqlText and SqlName and numeric keys through
 * SqlNumber. ConvertToALDANIX is the hub: it starts from any sample Core already holds for the
 * same lab key, overlays the row's columns, drops cancelled samples, and calls
 * RefreshResultRecordsForSample to rebuild the result list from a per-test view or, when that has
 * nothing reportable, from a component view. The add and update entry points change nothing and
 * report success. The sync runners page through facilities from Core and samples from the
 * database, and SyncActiveFacilities relies on SynchronizeFacility setting DataSynchronized so
 * that re-querying page 1 moves on to new facilities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Entity.Environmental;
using ALDANIX.Business.Enums;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ALDANIX.ZalnoDex.Entities
{
    /// <summary>
    /// Holds no instance state apart from CurrentThreads; every helper reads shared settings and
    /// connections through Globals, so separate instances behave the same.
    /// </summary>
    public class Sample : IEntity
    {

        #region Support Methods/properities

        /// <summary>
        /// Settings, Core and SyncSettings read from Globals on every access rather than caching,
        /// so each call sees whatever Globals holds at that moment.
        /// </summary>
        private AppSettings Settings => Globals.Settings;

        private ICoreConnection Core => Globals.Core;

        private SyncSettings SyncSettings => Globals.SyncSettings;

        /// <summary>
        /// Name of the view that holds one row per sample; it feeds the queries in the read methods
        /// and prefixes their logger names, while several later queries spell the same view name
        /// directly, so a rename has to change both places.
        /// </summary>
        private string SMEntityName => "WEB_SAMP_JOB_VIEW";

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; a null input gives null, which interpolates as an empty string and so
        /// yields ''.
        /// </summary>
        private static string SqlText(string value) => value?.Replace("'", "''");

        /// <summary>
        /// Wraps a column name in square brackets and doubles any closing bracket inside it, so a]b
        /// becomes [a]]b]; a null name gives [].
        /// </summary>
        private static string SqlName(string name) => $"[{name?.Replace("]", "]]")}]";

        /// <summary>
        /// Parses a key for use as an unquoted numeric literal; a non-numeric string throws
        /// FormatException and a null string gives 0, so a missing key queries ID_NUMERIC = 0.
        /// </summary>
        private static long SqlNumber(string value) => Convert.ToInt64(value);

        /// <summary>
        /// This is a required method!  When the user creates a new Sample Information record, this method will be called 
        /// and the system expects the web plugin to add a new record to the LIMS.  Once added successfully, we will next
        /// call GetALDANIXModel with the SyncJournal stored with the new record.
        /// </summary>
        /// <param name="itemJson"></param>
        /// <returns></returns>
        public MessageResponse AddNewItem(string itemJson)
        {
            //This system is read only
            return new MessageResponse() { Result = true };
        }

        /// <summary>
        /// This method is required.  It will be called whenever the ALDANIX API gets an update to an existing SampleInfo record.
        /// </summary>
        /// <param name="origRec">It is always a good idea to get and validate the Origional Record from the LIMS.</param>
        /// <param name="itemJson"></param>
        /// <returns></returns>
        public MessageResponse UpdateItem(string origRec, string itemJson)
        {
            //This system is read only
            return new MessageResponse() { Result = true };
        }

        /// <summary>
        /// This get ALDANIX Model for Sample information is used by the core to update Sample Information records in the API with
        /// fresh data from the Lab.
        /// </summary>
        /// <param name="journal"></param>
        /// <returns></returns>
        public object GetALDANIXModel(SyncIndex journal)
        {
            // The journal carries the lab key under Globals.KeyName; GetRecords trims the column
            // on the database side, so a stored ID_NUMERIC with surrounding spaces still matches.
            string labKey = journal.GetKey(Globals.KeyName);
            DataTable dt = GetRecords("ID_NUMERIC", labKey);

            // Only the first matching row is converted; with no match, or when ConvertToALDANIX
            // drops the sample as cancelled or lacking a job or facility, the caller receives
            // null.
            if (dt.Rows.Count > 0) {
                return ConvertToALDANIX(dt.Rows[0]);
            }
            return null;
        }  

        /// <summary>
        /// This get each record from LIMS in batches until no more records exist.
        /// </summary>
        /// <param name="processRecord"></param>
        public void GetEachRecord(Action<Object> processRecord)
        {
            // Each call gets its own log name with a fresh GUID, so repeated or concurrent runs
            // write separate logs.
            Logger logger = new Logger($"{SMEntityName}.GetEachRecord-{Guid.NewGuid().ToString()}", true);
            // Row bounds are 1-based and inclusive, and the page call orders by LOGIN_DATE DESC,
            // so the newest samples come first.
            int startRow = 1;
            int endRow = 200;

            // Holds the ID_TEXT of the row being processed so the catch block can name it; it is
            // set before conversion, so a conversion failure is logged under the row that caused
            // it.
            string key = string.Empty;
            string query = $"Select * From {SMEntityName} WITH (NOLOCK)";

            while (true) {
                DataTable dt = DataAccess.GetPageDataTable(query, null, startRow, endRow, "LOGIN_DATE DESC");
                foreach (DataRow row in dt.Rows) {
                    try {
                        key = row["ID_TEXT"].DbNullToNull()?.ToString();
                        SampleInfo item = ConvertToALDANIX(row);
                        // Null means ConvertToALDANIX dropped the row, so the callback only ever
                        // receives SampleInfo objects, passed as object.
                        if (item != null) {
                            processRecord.Invoke(item);
                        }
                    }
                    catch (Exception ex) {
                        // A failing row is logged with its exception and skipped; the loop goes on
                        // with the next row of the page.
                        logger.LogError($"ERROR With {key} ----- {ex.ToString()}");
                    }
                }
                // The loop stops once a page returns fewer than 199 rows, so a page of exactly 199
                // also ends paging. Page bounds grow as 1-200, then 201-400, then 401-600, because
                // each page starts one row after the previous end.
                if (dt.Rows.Count < 199) break;
                startRow = endRow + 1;
                endRow += 200;
            }
        }

        /// <summary>
        /// This get each record from LIMS in batches until no more records exist.
        /// </summary>
        /// <param name="processRecord"></param>
        public void GetEachQueriedRecord(string fieldName, string value, Action<Object> processRecord)
        {
            Logger logger = new Logger($"{SMEntityName}.GetEachRecord-{Guid.NewGuid().ToString()}", true);
            int startRow = 1;
            int endRow = 200;

            string key = string.Empty;
            // Same paging as GetEachRecord, but filtered on one column: fieldName SAMPLE_TYPE with
            // value WATER gives Where [SAMPLE_TYPE] = 'WATER'.
            string query = $"Select * From {SMEntityName} WITH (NOLOCK) Where {SqlName(fieldName)} = '{SqlText(value)}'";

            while (true) {
                DataTable dt = DataAccess.GetPageDataTable(query, null, startRow, endRow, "LOGIN_DATE DESC");
                foreach (DataRow row in dt.Rows) {
                    try {
                        key = row["ID_TEXT"].DbNullToNull()?.ToString();
                        SampleInfo item = ConvertToALDANIX(row);
                        if (item != null) {
                            processRecord.Invoke(item);
                        }
                    }
                    catch (Exception ex) {
                        logger.LogError($"ERROR With {key} ----- {ex.ToString()}");
                    }
                }
                // Pages advance as 1-200, 201-400 and so on until a page of fewer than 199 rows
                // arrives.
                if (dt.Rows.Count < 199) break;
                startRow = endRow + 1;
                endRow += 200;
            }
        }

        public DataTable GetRecords(string fieldName, string value)
        {
            // Unpaged; the column is trimmed on both ends before the text comparison, so a padded
            // stored key matches a trimmed value. Every matching row is returned, and callers in
            // this class use only the first.
            return DataAccess.GetDataTable($"Select * From {SMEntityName} with (NOLOCK) Where RTRIM(LTRIM({SqlName(fieldName)})) = '{SqlText(value)}'");
        }

        private Dictionary<string, Object> ConvertToSampleManager(SampleInfo item)
        {
            // A blank FormName is set to Default on the passed item itself, so the caller sees
            // that change.
            if (String.IsNullOrEmpty(item.FormName)) item.FormName = "Default";

            Dictionary<string, Object> AddValues = new Dictionary<string, Object>();

            return AddValues;
        }

        /// <summary>
        /// Builds a SampleInfo from one view row, or returns null when the sample is cancelled or
        /// its job or facility cannot be resolved.
        /// </summary>
        private SampleInfo ConvertToALDANIX(DataRow row)
        {
            SampleInfo item = new SampleInfo();
            // Records whether Core already held this sample, which decides whether a cancelled
            // sample must also be removed from Core.
            Boolean hasExisting = false;

            // Unique Key
            var inKey = row["ID_NUMERIC"].DbNullToNull();
            
            // ID_NUMERIC becomes a trimmed string so it matches the key format used for Core
            // lookups and by GetRecords.
            var labKey = Convert.ToString(inKey);
            labKey = labKey.Trim();

            // Starting from the copy Core already holds keeps its Key and any fields this method
            // does not set; a sample Core lacks starts from a new SampleInfo, whose empty Key
            // ResyncFromDate uses to tell new samples apart.
            var obj = Core.GetEntityItemByLimsKey("Sample", Globals.KeyName, labKey);
            if (obj != null) {
                item = (obj as JObject).ToObject<SampleInfo>();
                hasExisting = true;
            }

            // The lab key is written after the Core copy is loaded, so it always reflects this
            // row.
            item.UpsertKey(Globals.KeyName, labKey);
            item.Status = Common.ConvertSampleStatus(Convert.ToString(row["SAMPLE_STATUS"].DbNullToNull()).Trim());

            //When a sample is canceled ,we want to clean it up
            if (item.Status == "Canceled") {
                // A cancelled sample is deleted from Core if it was there and is never rebuilt, so
                // every caller skips it.
                if (hasExisting) Core.RemoveEntityItem("Sample", item.Key);
                return null;
            }

            item.Name = Convert.ToString(row["SAMPLE_NAME"].DbNullToNull()).Trim();
            item.AccessioningId = Convert.ToString(row["ID_TEXT"].DbNullToNull()).Trim();

            // Grab info from the Job File.
            var jobName = Convert.ToString(row["JOB_NAME"].DbNullToNull()).Trim();
            // The job is looked up or created by name; without one the sample is dropped and
            // nothing about it is saved.
            var job = Common.GetOrAddJobByName(jobName);
            if (job == null) return null;

            item.JobKey = job.Key;
            item.JobName = job.Name;
            item.JobPurchaseOrder = job.PurchaseOrder;

            // HasReports is set only when the job has two or more reports; otherwise it keeps
            // whatever the Core copy held.
            if (job.Reports.Count > 1) item.HasReports = true;

            var customerId = Convert.ToString(row["CUSTOMER_ID"].DbNullToNull()).Trim();
            // A facility for CUSTOMER_ID is required; the location below is optional, and its
            // fields keep their earlier values when it cannot be resolved.
            var customer = Common.GetOrAddClientRecord<FacilityInfo>("Facility", customerId);
            if (customer == null) return null;

            item.FacilityKey = customer.Key;
            item.FacilityName = customer.Name;
            item.FacilityLimsId = customer.LimsId;

            var locationId = Convert.ToString(row["LOCATION_ID"].DbNullToNull()).Trim();
            var location = Common.GetOrAddClientRecord<LocationInfo>("Location", locationId);
            if (location != null) {
                item.LocationKey = location.Key;
                item.LocationName = location.Name;
            }

            item.Description = Convert.ToString(row["DESCRIPTION"].DbNullToNull())?.Trim();
            item.DescriptionB = Convert.ToString(row["DESCRIPTION_B"].DbNullToNull())?.Trim();
            item.DescriptionC = Convert.ToString(row["DESCRIPTION_C"].DbNullToNull())?.Trim();
            item.AuthorizationNotes = Convert.ToString(row["AUTHORISATION_NOTES"].DbNullToNull())?.Trim();
            item.AuthorizedBy = Convert.ToString(row["AUTHORISER"].DbNullToNull())?.Trim();
            item.DateAuthorized = Convert.ToDateTime(row["DATE_AUTHORISED"].DbNullToNull());
            item.BatchId = Convert.ToString(row["BATCH_ID"].DbNullToNull())?.Trim();
            item.BatchName = Convert.ToString(row["SAMP_BATCH_NUMBER"].DbNullToNull())?.Trim();
            item.Compared = row["COMPARED"].ToBoolean();
            item.Completedby = Convert.ToString(row["COMPLETER"].DbNullToNull())?.Trim();
            item.CompositeProductGrade = Convert.ToString(row["COMP_PROD_GRADE"].DbNullToNull())?.Trim();
            item.CompositeProductName = Convert.ToString(row["COMP_PROD_NAME"].DbNullToNull())?.Trim();
            item.CompositeProductVersion = Convert.ToInt32(row["COMP_PROD_VER"].DbNullToNull());
            item.DateAccessioned = Convert.ToDateTime(row["LOGIN_DATE"].DbNullToNull());
            item.DateSampled = Convert.ToDateTime(row["SAMPLED_DATE"].DbNullToNull());
            item.DateReceived = Convert.ToDateTime(row["RECD_DATE"].DbNullToNull());
            item.DateResultsAvailable = Convert.ToDateTime(row["DATERESAVAIL"].DbNullToNull());
            item.DateResultsRequested = Convert.ToDateTime(row["DATERESREQ"].DbNullToNull());
            item.DateAuthorized = Convert.ToDateTime(row["DATE_AUTHORISED"].DbNullToNull());
            // Unlike the date lines around them, which pass the value straight to
            // Convert.ToDateTime, these two keep a missing value as null, which the Stamp logic
            // below depends on.
            item.DateCompleted = row["DATE_COMPLETED"].DbNullToNull() == null ? (DateTime?)null : Convert.ToDateTime(row["DATE_COMPLETED"]);
            item.DateStarted = row["DATE_STARTED"].DbNullToNull() == null ? (DateTime?)null : Convert.ToDateTime(row["DATE_STARTED"]);
            item.DateTested = Convert.ToDateTime(row["TEST_DATE"].DbNullToNull());
            item.GradeCode = Convert.ToString(row["GRADE_CODE"].DbNullToNull())?.Trim();
            item.Hazard = Convert.ToString(row["HAZARD"].DbNullToNull())?.Trim();
            item.InvoiceNumber = Convert.ToString(row["INVOICE_NUMBER"].DbNullToNull())?.Trim();
            item.LinkNumber = Convert.ToInt32(row["LINK_NUMBER"].DbNullToNull());
            item.LoginBy = Convert.ToString(row["LOGIN_BY"].DbNullToNull())?.Trim();
            // The previous status goes through the same mapping as the current status.
            item.OldStatus = Common.ConvertSampleStatus(Convert.ToString(row["SAMPLE_OLD_STATUS"].DbNullToNull()).Trim());
            item.OnWks = row["ON_WKS"].ToBoolean();
            item.OriginalSample = Convert.ToInt32(row["ORIGINAL_SAMPLE"].DbNullToNull());
            item.Preparation = Convert.ToString(row["PREPARATION"].DbNullToNull()).Trim();
            item.Priority = Convert.ToString(row["PRIORITY"].DbNullToNull()).Trim();
            item.Product = Convert.ToString(row["PRODUCT"].DbNullToNull()).Trim();
            item.ProductVersion = Convert.ToInt32(row["PRODUCT_VERSION"].DbNullToNull());
            item.ProjectId = Convert.ToString(row["PROJECT_ID"].DbNullToNull()).Trim();
            item.ReSampled = Convert.ToBoolean(row["RE_SAMPLED"].ToBoolean());
            item.SampleType = Convert.ToString(row["SAMPLE_TYPE"].DbNullToNull()).Trim();
            item.SamplingPoint = Convert.ToString(row["SAMPLING_POINT"].DbNullToNull()).Trim();
            item.Standard = Convert.ToBoolean(row["STANDARD"].ToBoolean());
            item.StartedByUser = Convert.ToString(row["STARTER"].DbNullToNull()).Trim();
            item.Substance = Convert.ToString(row["SUBSTANCE"].DbNullToNull()).Trim();
            item.TemplateName = Convert.ToString(row["TEMPLATE_ID"].DbNullToNull()).Trim();
            item.TestsToDo = Convert.ToInt32(row["TESTS_TO_DO"].DbNullToNull());
            item.TestSchedule = Convert.ToString(row["TEST_SCHEDULE"].DbNullToNull()).Trim();
            // Stamp ends up as DateCompleted when present, else DateStarted when present, else the
            // value already on the item; with both dates set, the completed date wins because its
            // line runs last.
            if (item.DateStarted.HasValue) item.Stamp = Convert.ToDateTime(item.DateStarted.DbNullToNull());
            if (item.DateCompleted.HasValue) item.Stamp = Convert.ToDateTime(item.DateCompleted.DbNullToNull());

            item.Temperature = Convert.ToString(row["TEMP_ON_RECEIPT"].DbNullToNull()).Trim();
            item.Condition = Convert.ToString(row["COND_ON_RECEIPT"].DbNullToNull()).Trim();
            item.Comment = Convert.ToString(row["COMMENTS"].DbNullToNull()).Trim();

            item.ProductMatrix = Convert.ToString(row["PRODUCT_MATRIX"].DbNullToNull()).Trim();
           
            // Results are rebuilt from the database on every conversion, replacing any list
            // carried over from the Core copy; the job and facility fields set above are copied
            // onto each result.
            RefreshResultRecordsForSample(item);

            return item;
        }

        /// <summary>
        /// Runs one paged query for the sample's tests and, for each test, further paged queries
        /// for its results, so a sample with many tests costs many round trips.
        /// </summary>
        public void RefreshResultRecordsForSample(SampleInfo sample)
        {
            // The list is replaced, not merged, so results the lab no longer reports disappear
            // from the sample.
            sample.Results = new List<TestResultInfo>();
            string labKey = sample.GetKey(Globals.KeyName);
            // SqlNumber makes the key a numeric literal; a key that is not a number throws here
            // before any query runs, and the exception leaves ConvertToALDANIX.
            string query = $"Select * From SAMP_TEST_VIEW WITH (NOLOCK) Where ID_NUMERIC = {SqlNumber(labKey)}";

            int startRow = 1;
            int endRow = 200;
            while (true) {
                // Tests are paged 200 at a time ordered by Analysis_DESC, and the loop ends on a
                // page of fewer than 199 rows.
                DataTable dt = DataAccess.GetPageDataTable(query, null, startRow, endRow, "Analysis_DESC");
                foreach (DataRow dr in dt.Rows) {
                    long testNumber = Convert.ToInt64(dr["TEST_NUMBER"].DbNullToNull());
                    string analysis = Convert.ToString(dr["ANALYSIS"].DbNullToNull());

                    //We should try to load theresults from the view first.
                    var reporting = GetTestResultsFromView(testNumber, sample);

                    //But if we didn't find any test results in the REVIEWED portion of the testing, try this.
                    if (!reporting.Any())
                    {
                        // The fallback results carry only component name, units, analysis, method
                        // and reference, with no value or status, since
                        // FillResultInfoRecordFromVersionComponent reads nothing more.
                        reporting = GetResultsFromVersionComponent(analysis, sample);
                    }

                    // Results from every test are appended in test order into one flat list on the
                    // sample.
                    sample.Results.AddRange(reporting);
                }
                if (dt.Rows.Count < 199) break;
                startRow = endRow + 1;
                endRow += 200;
            }
        }

        private List<TestResultInfo> GetTestResultsFromView(long testNumber, SampleInfo sample)
        {
            List<TestResultInfo> results = new List<TestResultInfo>();
            // The query filters on TEST_NUMBER alone; the sample-level fields are copied onto each
            // result afterwards.
            string query = $"Select * From WEB_SAMP_TEST_RESULT WITH (NOLOCK) Where TEST_NUMBER = {testNumber}";
            string labKey = sample.GetKey(Globals.KeyName);

            int startRow = 1;
            int endRow = 200;

            while (true)
            {
                DataTable dt = DataAccess.GetPageDataTable(query, null, startRow, endRow, "COMPONENT_NAME");
                foreach (DataRow row in dt.Rows)
                {
                    try {
                        TestResultInfo testResult = FillResultInfoRecordFromView(row);
                        // Null means the row is not marked for reporting, so it is left out.
                        if (testResult == null) continue;
                        // These values come from the sample, so they must be set before this runs,
                        // as ConvertToALDANIX does before it calls RefreshResultRecordsForSample.
                        testResult.SampleAccessioningId = sample.AccessioningId;
                        testResult.JobKey = sample.JobKey;
                        testResult.JobName = sample.JobName;
                        testResult.FacilityKey = sample.FacilityKey;
                        testResult.FacilityName = sample.FacilityName;
                        results.Add(testResult);
                    }
                    catch (Exception) {
                        
                    }

                }
                if (dt.Rows.Count < 199) break;
                startRow = endRow + 1;
                endRow += 200;
            }

            return results;
        }

        private TestResultInfo FillResultInfoRecordFromView(DataRow row)
        {
            TestResultInfo testResult = new TestResultInfo();

            // Only rows whose REP_CONTROL contains an R in either case are kept; an empty value
            // has no R, so that row is dropped.
            string reportControl = Convert.ToString(row["REP_CONTROL"].DbNullToNull());
            if (!reportControl.ToUpper().Contains("R")) return null;

            // The key joins sample id, test number and component name with dashes, e.g. 1234, 56
            // and pH give 1234-56-pH, so each component of each test gets its own key.
            var rowkey = $"{Convert.ToString(row["ID_NUMERIC"].DbNullToNull())?.Trim()}-{Convert.ToString(row["TEST_NUMBER"].DbNullToNull())?.Trim()}-{Convert.ToString(row["COMPONENT_NAME"].DbNullToNull())?.Trim()}";
            testResult.UpsertKey(Globals.KeyName, rowkey);
            testResult.Name = Convert.ToString(row["COMPONENT_NAME"].DbNullToNull())?.Trim();
            testResult.Method = Convert.ToString(row["METHOD"].DbNullToNull())?.Trim();
            testResult.Reference = Convert.ToString(row["REFERENCE"].DbNullToNull())?.Trim();
            testResult.Status = Common.ConvertResultStatus(Convert.ToString(row["RESULT_STATUS"].DbNullToNull()));
            testResult.ResultText = Convert.ToString(row["RESULT_TEXT"].DbNullToNull())?.Trim();
            testResult.Value = Convert.ToString(row["RESULT_VALUE"].DbNullToNull())?.Trim();
            testResult.Units = Convert.ToString(row["UNITS"].DbNullToNull())?.Trim();
            testResult.TestStatus = Common.ConvertTestStatus(Convert.ToString(row["TEST_STATUS"].DbNullToNull()));
            testResult.TestName = Convert.ToString(row["ANALYSIS"].DbNullToNull())?.Trim();

            // OUT_OF_RANGE is mapped case-insensitively: F or FALSE gives PASS, T or TRUE gives
            // FAIL, and any other value, or an empty one, leaves OutOfRange unset.
            if (!String.IsNullOrEmpty(Convert.ToString(row["OUT_OF_RANGE"].DbNullToNull())))
            {
                var oout = Convert.ToString(row["OUT_OF_RANGE"]);
                if (oout.ToUpper() == "F") testResult.OutOfRange = "PASS";
                if (oout.ToUpper() == "FALSE") testResult.OutOfRange = "PASS";
                if (oout.ToUpper() == "T") testResult.OutOfRange = "FAIL";
                if (oout.ToUpper() == "TRUE") testResult.OutOfRange = "FAIL";
            }

            testResult.DateResultEntered = Convert.ToDateTime(row["DATE_RESULT_ENTERED"].DbNullToNull());
            testResult.DateResultAuthorised = Convert.ToDateTime(row["DATE_RESULT_AUTHORISED"].DbNullToNull());
            testResult.DateTested = Convert.ToDateTime(row["TEST_DATE"].DbNullToNull());
            testResult.SpecimenStatus = Convert.ToString(row["SPEC_STATUS"].DbNullToNull())?.Trim();

            return testResult;
        }

        private List<TestResultInfo> GetResultsFromVersionComponent(string analysis, SampleInfo sample)
        {
            List<TestResultInfo> results = new List<TestResultInfo>();
            // The filter is the analysis name alone, so every sample with the same analysis
            // receives the same component list.
            string query = $"Select * From WEB_COMPONENT_VIEW WITH (NOLOCK) Where ANALYSIS = '{SqlText(analysis)}'";
            string labKey = sample.GetKey(Globals.KeyName);

            int startRow = 1;
            int endRow = 200;

            while (true)
            {
                DataTable dt = DataAccess.GetPageDataTable(query, null, startRow, endRow, "COMPONENT_NAME");
                foreach (DataRow row in dt.Rows)
                {
                    try {
                        // Rows not marked for reporting come back null and are skipped; a row that
                        // throws is dropped without logging and the loop continues.
                        TestResultInfo testResult = FillResultInfoRecordFromVersionComponent(row);
                        if (testResult == null) continue;
                        testResult.SampleAccessioningId = sample.AccessioningId;
                        testResult.JobKey = sample.JobKey;
                        testResult.JobName = sample.JobName;
                        testResult.FacilityKey = sample.FacilityKey;
                        testResult.FacilityName = sample.FacilityName;
                        results.Add(testResult);
                    }
                    catch {
                        
                    }
                }
                if (dt.Rows.Count < 199) break;
                startRow = endRow + 1;
                endRow += 200;
            }

            return results;
        }

        private TestResultInfo FillResultInfoRecordFromVersionComponent(DataRow row)
        {
            TestResultInfo testResult = new TestResultInfo();

            var reporting = Convert.ToString(row["REP_CONTROL"].DbNullToNull())?.Trim();
            // Same reporting rule as FillResultInfoRecordFromView: REP_CONTROL must contain an R.
            if (!reporting.ToUpper().Contains("R")) return null;

            testResult.Name = Convert.ToString(row["COMPONENT_NAME"].DbNullToNull())?.Trim();
            testResult.Units = Convert.ToString(row["UNITS"].DbNullToNull())?.Trim();
            testResult.TestName = Convert.ToString(row["ANALYSIS"].DbNullToNull())?.Trim();
            testResult.Method = Convert.ToString(row["METHOD"].DbNullToNull())?.Trim();
            testResult.Reference = Convert.ToString(row["REFERENCE"].DbNullToNull())?.Trim();

            // With no sample or test number on these rows, the key is analysis, component and
            // units joined by a comma and space, e.g. METALS, Lead, mg/kg; two components
            // differing only in method or reference share one key.
            var rowkey = $"{testResult.TestName}, {testResult.Name}, {testResult.Units}";
            testResult.UpsertKey(Globals.KeyName, rowkey);
            
            return testResult;
        }

        /// <summary>
        /// Runner that fills DescriptionB and DescriptionC on samples already in Core by reading
        /// them back from the lab view; it always returns true.
        /// </summary>
        public bool AddDescriptionBC()
        {
            Logger logger = new Logger("Runner_AddDescriptionBC", true);
            int itemsPerPage = 200;
            // Paging of the AllSamples request starts at the page number set here, not at 1, so
            // earlier pages are never visited.
            int currentPage = 505;
            int updates = 0;
            DataRequestFilter filter = new DataRequestFilter();
            filter.NumberPerPage = itemsPerPage;

            filter.DataRequestKey = "AllSamples";

            while (true)
            {
                try
                {
                    filter.PageNumber = currentPage;

                    logger.LogEvent($"Querying page {currentPage} from Core System.");
                    int currentUpdates = 0;

                    var results = Core.GetEntityData(filter);

                    foreach (JObject facility in results.Data)
                    {
                        //Convert to ALDANIX Info item
                        SampleInfo sample = facility.ToObject<SampleInfo>();
                        // Samples that already have DescriptionB are left alone, even when their
                        // DescriptionC is empty.
                        if (!String.IsNullOrEmpty(sample.DescriptionB))
                        {
                            logger.LogEvent("Already Has the Data!");

                        }
                        else
                        {
                            var key = sample.GetKey(Globals.KeyName);
                            // SqlNumber throws on a non-numeric key; that exception reaches the
                            // outer catch, which logs it and ends the whole run.
                            var query = $"SELECT DESCRIPTION, DESCRIPTION_B, DESCRIPTION_C FROM WEB_SAMP_JOB_VIEW with (NOLOCK) Where ID_NUMERIC = {SqlNumber(key)}";
                            DataTable dt = DataAccess.GetDataTable(query);
                            if (dt.Rows.Count > 0)
                            {
                                DataRow row = dt.Rows[0];
                                var update = false;

                                if (!String.IsNullOrEmpty(Convert.ToString(row["DESCRIPTION_B"].DbNullToNull())))
                                {
                                    sample.DescriptionB = Convert.ToString(row["DESCRIPTION_B"].DbNullToNull());
                                    update = true;
                                }
                                if (!String.IsNullOrEmpty(Convert.ToString(row["DESCRIPTION_C"].DbNullToNull())))
                                {
                                    sample.DescriptionC = Convert.ToString(row["DESCRIPTION_C"].DbNullToNull());
                                    update = true;
                                }
                                // Core is written only when the lab row had a non-empty B or C
                                // value; a sample with neither stays untouched.
                                if (update)
                                {
                                    //We are simply setting the Description to the value of DESCRIPTION field also.  Otherwise it could be blank?
                                    sample.Description = Convert.ToString(row["DESCRIPTION"].DbNullToNull());
                                    Core.AddOrUpdateEntityItem("Sample", sample);
                                    currentUpdates++;
                                }
                            }
                        }


                    }

                    // The page number moves on before the short-page check, so the next iteration
                    // reads the following page.
                    currentPage++;

                    if (currentUpdates > 0)
                        logger.LogEvent($"Updated {currentUpdates} from that page of data.");

                    updates = updates + currentUpdates;

                    // A page of fewer than 200 samples is taken as the last one.
                    if (results.Data.Count() < itemsPerPage) break;

                }
                catch (Exception ex)
                {
                    // Any failure, including one from Core, stops the runner after logging; the
                    // method still returns true.
                    logger.LogError(ex);
                    logger.LogEvent("END - FAILURE!");
                    break;
                }
            }

            logger.LogEvent($"Updated {updates} with this runner!");
            logger.LogEvent("END - SUCCESS!");
            return true;
        }

        /// <summary>
        /// Runner that loads samples logged in after a given day for each active facility and adds
        /// those Core does not hold yet.
        /// </summary>
        public bool ResyncFromDate(DateTime stamp)
        {
            Logger logger = new Logger("Runner_ResyncFromDate", true);

            //I am also going to query our list of facilities and store those in memory.
            var facilities = Core.GetEntityData<FacilityInfo>("Facility", "InternalStatus", ALDANIX.Business.Enums.PortalStatus.Active);
            logger.LogEvent($"Got a total of {facilities.Count} facilities that are set to Active.");

            // Only the date part is used and LOGIN_DATE must be greater than that day's start, so
            // a stamp in the afternoon still includes samples from that morning.
            var dateString = stamp.ToString("yyyy-MM-dd");

            // One heartbeat timer spans all facilities, so a progress line is logged at most about
            // every five minutes while rows are being handled.
            var time = DateTime.Now.AddMinutes(5);

            //What we are going to do here is write a statement that say give me everything after datestring for each facility.
            foreach (FacilityInfo customer in facilities)
            {
                // The facility's lab key is matched against CUSTOMER_ID; a facility without a key
                // queries with an empty string.
                var key = customer.GetKey(Globals.KeyName);
                logger.LogEvent($"BEGIN: Getting Data for {customer.Name}  dated beyond {dateString}.");

                int startRow = 1;
                int endRow = 100;
                int cnt = 0;

                while (true)
                {
                    // Rows are numbered in the database by ascending LOGIN_DATE and fetched
                    // between inclusive bounds, so the oldest samples come first.
                    DataTable dt = DataAccess.GetDataTable($"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY LOGIN_DATE) as rownum, * From WEB_SAMP_JOB_VIEW WITH (NOLOCK) Where CUSTOMER_ID = '{SqlText(key)}' and LOGIN_DATE > '{dateString}') as tmp WHERE rownum >= {startRow} AND rownum <= {endRow}");
                    foreach (DataRow row in dt.Rows)
                    {
                        try
                        {
                            if (DateTime.Now > time)
                            {
                                logger.LogEvent($"Reporting in: Still Working on {customer.Name} Records: {startRow}  to   {endRow} Collected {cnt} samples so far.");
                                time = DateTime.Now.AddMinutes(5);
                            }
                            SampleInfo item = ConvertToALDANIX(row);
                            if (item != null)
                            {
                                //Skip samples that are already in the ALDANIX.
                                if (!String.IsNullOrEmpty(item.Key)) continue;

                                // After each newly added sample its job is refreshed by name, and
                                // only these additions are counted.
                                Core.AddOrUpdateEntityItem("SAMPLE", item);
                                Common.AddOrUpdateJobInfo(item.JobName);
                                cnt++;
                            }
                        }
                        catch (Exception ex)
                        {
                            logger.LogError(ex);
                        }
                    }
                    // The loop stops once a page returns fewer rows than its span less one, so a
                    // full first page of 100 rows continues paging.
                    if (dt.Rows.Count < endRow - startRow) break;
                    // Each page starts one row after the previous end. The first page holds rows
                    // 1-100 and later pages hold 101-300 and 301-500, so only the first page is
                    // smaller.
                    startRow = endRow+1;
                    endRow += 200;
                }
                logger.LogEvent($"END: We got {cnt} samples for {customer.Name}.");
                logger.LogEvent("--------------------------------------------------------------------");
            }
            logger.LogEvent("COMPLETED!!!!!!");
            return true;
        }

        /// <summary>
        /// Runner that gives each facility in Core that lacks a lab key its LimsId as that key,
        /// saving only those facilities.
        /// </summary>
        public void FixLimsKeyForFacilities()
        {
            Logger logger = new Logger("Runner_FixLimsKeyForFacilities", true);

            DataRequestFilter filter = new DataRequestFilter();
            filter.DataRequestKey = "AllFacilities";
            // Pages of 50 facilities; paging stops on an empty page or, through the loop
            // condition, when a page holds fewer than 49.
            filter.NumberPerPage = 50;
            filter.PageNumber = 1;
            List<Object> data;
            do
            {
                //Query Core System For ALl Facilities
                data = Core.GetEntityData(filter).Data;

                if (data.Count() == 0) break;

                foreach (JObject item in data)
                {
                    FacilityInfo facility = item.ToObject<FacilityInfo>();
                    var key = facility.GetKey(Globals.KeyName);
                    // Facilities that already have a key are not touched or saved.
                    if (String.IsNullOrEmpty(key))
                    {
                        key = facility.LimsId;
                        logger.LogEvent($"Fixing {facility.Name} setting key to {key}");
                        facility.UpsertKey(Globals.KeyName, key);
                        Core.AddOrUpdateEntityItem("Facility", facility);
                    }

                }

                filter.PageNumber++;
            } while (data.Count() >= 49);

            logger.LogEvent("COMPLETED!!!");
        }

        #endregion

        #region Sync Active Facilities All Samples

        /// <summary>
        /// This method will query the core portal system for active facilities that have not been synced yet.  It uses
        /// as many as three tasks in parallel to query all of the data for those facilities from the database, repeating
        /// until no unsynced facilities remain.
        /// </summary>
        public void SyncActiveFacilities()
        {
            // A shared flag on Common stops a second call from starting while one runs; the
            // finally block clears it even when a sync throws.
            if (Common.SyncingCustomers) return;
            Common.SyncingCustomers = true;

            try
            {

                DataRequestFilter filter = new DataRequestFilter();
                filter.DataRequestKey = "AllFacilities";
                // Only three facilities come back per request, which caps the tasks started
                // together at three.
                filter.NumberPerPage = 3;
                filter.PageNumber = 1;
                filter.Filters.Add(new FieldFilterInfo()
                {
                    FieldName = "InternalStatus",
                    Operator = (int)ALDANIX.Business.Enums.FilterOperator.Equals,
                    Values = new List<Object>() { ALDANIX.Business.Enums.PortalStatus.Active }
                });

                //We want to restrict this so that we are only requesting back records that have not been synced.
                filter.Filters.Add(new FieldFilterInfo()
                {
                    FieldName = "DataSynchronized",
                    Operator = (int)ALDANIX.Business.Enums.FilterOperator.Equals,
                    Values = new List<object>() { false }
                });

                // The page number never changes: each round re-queries page 1, and because
                // SynchronizeFacility marks every facility it finishes as DataSynchronized, the
                // filter then returns the next unsynced ones. The loop ends only when that query
                // comes back empty.
                while (true)
                {
                    var data = Core.GetEntityData(filter).Data;

                    if (data.Count() == 0) return;
                    List<Task> tasks = new List<Task>();
                    foreach (JObject item in data)
                    {
                        FacilityInfo facility = item.ToObject<FacilityInfo>();
                        // This check repeats the DataSynchronized filter on the client side.
                        if (!facility.DataSynchronized)
                        {
                            tasks.Add(Task.Run(() => SynchronizeFacility(facility)));
                        }

                    }
                    // Every task of a round finishes before the next query, so this loop never
                    // runs the same facility twice at once. If a task throws, WaitAll throws
                    // AggregateException and the method leaves through finally.
                    Task.WaitAll(tasks.ToArray());
                }
            }
            finally
            {
                Common.SyncingCustomers = false;
            }
        }

        /// <summary>
        /// Synchronize an Individual Facility
        /// </summary>
        /// <param name="facility"></param>
        /// <param name="overwriteExisting"></param>
        public void SynchronizeFacility(FacilityInfo facility, bool overwriteExisting = false)
        {
            // The log is named per facility, so parallel runs write separate logs.
            Logger logger = new Logger($"SynchronizeFacility.{facility.LimsId}", true);

            var time = DateTime.Now.AddMinutes(5);

            logger.LogEvent($"BEGIN: Getting Data for {facility.Name}.");
            var key = facility.GetKey(Globals.KeyName);
            // When the facility has no key, LimsId is used and stored on the object, which is
            // saved to Core together with the DataSynchronized flag at the end.
            if (String.IsNullOrEmpty(key))
            {
                key = facility.LimsId;
                facility.UpsertKey(Globals.KeyName, key);
            }

            //We are going to have to do this in batches of 200 so that we don't blow out our resources.
            //We start at 1 and Go until we receive less then 200 records.
            int startRow = 1;
            int endRow = 200;
            var cnt = 0;
            while (true)
            {
                // With neither key nor LimsId no rows are read, yet the facility is still marked
                // synchronized below.
                if (String.IsNullOrEmpty(key)) break;
                // Rows are numbered newest first by LOGIN_DATE and the bounds are inclusive, so
                // pages cover 1-200, 201-400 and so on.
                DataTable dt = DataAccess.GetDataTable($"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY LOGIN_DATE DESC) as rownum, * From WEB_SAMP_JOB_VIEW WITH (NOLOCK) Where CUSTOMER_ID = '{SqlText(key)}') as tmp WHERE rownum >= {startRow} AND rownum <= {endRow}");
                logger.LogEvent($"Next Page of Data: {facility.Name} Records: {startRow}  to   {endRow} ");
                foreach (DataRow row in dt.Rows)
                {
                    try
                    {
                        if (DateTime.Now > time)
                        {
                            logger.LogEvent($"Reporting in (5 min): Still Working on {facility.Name}.  We have {cnt} records right now. ");
                            time = DateTime.Now.AddMinutes(5);
                        }

                        string sampleKey = Convert.ToString(row["ID_NUMERIC"]);
                        sampleKey = sampleKey.Trim();
                        // By default a sample Core already holds is skipped without conversion;
                        // passing overwriteExisting as true converts and saves every row.
                        if (!overwriteExisting)
                        {
                            var test = Core.GetEntityItemByLimsKey("Sample", Globals.KeyName, sampleKey);
                            if (test != null) continue;
                        }

                        SampleInfo item = ConvertToALDANIX(row);
                        if (item != null)
                        {
                            Core.AddOrUpdateEntityItem("SAMPLE", item);
                            Common.AddOrUpdateJobInfo(item.JobName);
                            cnt++;
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error log names the sample, the row is skipped, and the page
                        // continues with the next row.
                        var sampt = Convert.ToString(row["ID_NUMERIC"].DbNullToNull());
                        string msg = $"Error Syncing record Sample.{sampt} : {ex.ToString()}";
                        logger.LogError(msg);
                    }


                }
                // A page with fewer than 199 rows ends paging.
                if (dt.Rows.Count < 199) break;
                startRow = endRow+1;
                endRow += 200;
            }

            logger.LogEvent($"END: We got {cnt} samples for {facility.Name}.");
            logger.LogEvent("--------------------------------------------------------------------");

            //Lets Mark this as completed.
            facility.DataSynchronized = true;
            // Saving this flag is what lets SyncActiveFacilities move past the facility; it is set
            // even when some rows failed.
            Core.AddOrUpdateEntityItem("Facility", facility);
            logger.LogEvent("COMPLETED!!!!!!");
        }

        #endregion

        #region Fix Sample Batch Numbers

        private List<String> CurrentThreads { get; set; }

        /// <summary>
        /// Runs the batch-number fix for one facility found by a fixed lab key, logging and
        /// returning early when Core does not have it.
        /// </summary>
        public void FixFirst()
        {
            Logger logger = new Logger("FIXFIRST", true);
            var fromCore = Core.GetEntityItemByLimsKey("Facility", Globals.KeyName, "TERRA_INGREDIENTS");
            if (fromCore == null)
            {
                logger.LogEvent("Counld not Find TERRA_INGREDIENTS!!");
                return;
            }

            FacilityInfo facility = fromCore.ToObject<FacilityInfo>();
            FixSampleBatchNumber(facility);

            logger.CompleteLog();
        }

        public Boolean FixSampBatchNumber()
        {
            // FixFirst runs to completion before the paged pass over active facilities starts.
            FixFirst();

            Logger logger = new Logger("FixBatchFacility.Log", true);
            try
            {
                DataRequestFilter filter = new DataRequestFilter();
                filter.DataRequestKey = "AllFacilities";
                // Pages of 30 active facilities; paging continues while a page returns at least
                // 20.
                filter.NumberPerPage = 30;
                filter.PageNumber = 1;
                filter.Filters.Add(new FieldFilterInfo()
                {
                    FieldName = "InternalStatus",
                    Operator = (int)ALDANIX.Business.Enums.FilterOperator.Equals,
                    Values = new List<Object>() { ALDANIX.Business.Enums.PortalStatus.Active }
                });

                DataResults data;

                do
                {
                    data = Core.GetEntityData(filter);

                    logger.LogEvent($"Doing page {filter.PageNumber}:");

                    // Each page's facilities run in reverse order, at most three at once, and the
                    // page finishes before the next one is requested.
                    Parallel.ForEach(data.Data.Cast<JObject>().Reverse(), new ParallelOptions { MaxDegreeOfParallelism = 3 }, facility =>
                    {
                        FacilityInfo unit = facility.ToObject<FacilityInfo>();

                        logger.LogEvent($"Syncing - {unit.LimsId}");

                        FixSampleBatchNumber(unit);
                    }
                    );

                    filter.PageNumber++;
                } while (data.Data.Count() >= 20);

            }
            catch (Exception ex)
            {
                // Any failure, including one from inside the parallel loop surfacing as
                // AggregateException, ends paging after logging; the method still returns true.
                logger.LogError(ex.ToString());
            }

            logger.CompleteLog();
            return true;
        }

        /// <summary>
        /// This is designed to only update THE SAMPLE BATCH NUMBER when it is not in agreement with the value of the LIMS Key.  It should not
        /// do a full sample sync and it should ignore all other data.
        /// </summary>
        /// <param name="facility"></param>
        /// <returns></returns>
        private string FixSampleBatchNumber(FacilityInfo facility)
        {
            // Logger names and the completion-file names checked below both use the facility's
            // LimsId.
            Logger logger = new Logger($"{facility.LimsId}.FixBatchFacility", true);
            // If either of two completion log files for this facility exists in the log folder,
            // the facility is skipped and its Key returned without any query.
            if (File.Exists(Path.Combine(logger.LogPath, $"Completed_{facility.LimsId}.FixBatchFacility.2020 - 02 - 29.log") )) return facility.Key;
            if (File.Exists(Path.Combine(logger.LogPath, $"Completed_{facility.LimsId}.FixBatchFacility.2020 - 03 - 01.log"))) return facility.Key;
            
            var time = DateTime.Now.AddMinutes(5);

            logger.LogEvent($"BEGIN: Getting Data for {facility.Name}.");
            var key = facility.GetKey(Globals.KeyName);
            if (String.IsNullOrEmpty(key))
            {
                key = facility.LimsId;
                facility.UpsertKey(Globals.KeyName, key);
            }

            //We are going to have to do this in batches of 200 so that we don't blow out our resources.
            //We start at 1 and Go until we receive less then 200 records.
            int startRow = 1;
            int endRow = 200;
            var cnt = 0;
            while (true)
            {
                if (String.IsNullOrEmpty(key)) break;
                // Only ID_NUMERIC and SAMP_BATCH_NUMBER are read, newest first, in the same
                // inclusive 200-row pages as SynchronizeFacility.
                string query = $"SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY LOGIN_DATE DESC) as rownum, ID_NUMERIC, SAMP_BATCH_NUMBER From WEB_SAMP_JOB_VIEW WITH (NOLOCK) Where CUSTOMER_ID = '{SqlText(key)}') as tmp WHERE rownum >= {startRow} AND rownum <= {endRow}";
                try
                {
                    DataTable dt = DataAccess.GetDataTable(query);
                    logger.LogEvent($"{facility.Name} -- Records: {startRow}  to   {endRow} ");
                    foreach (DataRow row in dt.Rows)
                    {
                        try
                        {
                            if (DateTime.Now > time)
                            {
                                logger.LogEvent($"-------- Reporting in (5 min): Still Working on {facility.Name}.  We have {cnt} records right now. ");
                                time = DateTime.Now.AddMinutes(5);
                            }

                            string sampleKey = Convert.ToString(row["ID_NUMERIC"]);
                            sampleKey = sampleKey.Trim();

                            SampleInfo item = null;

                            // A sample Core lacks is converted in full from its complete view row
                            // and added; a sample Core holds only has its batch name compared and,
                            // when different, replaced.
                            var test = Core.GetEntityItemByLimsKey("Sample", Globals.KeyName, sampleKey);
                            if (test == null)
                            {
                                DataTable apidt = GetRecords("ID_NUMERIC", sampleKey);
                                if (apidt.Rows.Count > 0)
                                {
                                    item = ConvertToALDANIX(apidt.Rows[0]);
                                    // A cancelled or unresolvable sample is skipped without
                                    // counting.
                                    if (item == null) continue;
                                    Core.AddOrUpdateEntityItem("SAMPLE", item);
                                    Common.AddOrUpdateJobInfo(item.JobName);

                                    logger.LogEvent($"-------- REESYNC'ed {sampleKey} - {cnt}");
                                    cnt++;
                                    // The continue skips the shared save below, since the sample
                                    // has just been added.
                                    continue;
                                }
                                else
                                {
                                    // When the view row cannot be found again, item stays null, so
                                    // nothing is saved for this sample.
                                    logger.LogError($"!!!!!!!!! Error: We could not Locate the sample?  ID_NUMERIC = '{sampleKey}'-----");
                                }
                            }
                            else
                            {
                                item = test.ToObject<SampleInfo>();
                                var labBatch = Convert.ToString(row["SAMP_BATCH_NUMBER"].DbNullToNull())?.Trim();
                                // A missing lab batch is treated as empty so it compares with
                                // BatchName as text; e.g. null in the lab and empty in Core leads
                                // to no update.
                                if (labBatch == null) labBatch = "";
                                //if stuff match move on.
                                if (String.IsNullOrEmpty(item.BatchName) && String.IsNullOrEmpty(labBatch)) continue;

                                // Only a differing batch name reaches the save; all other fields
                                // of the Core copy are kept as they were.
                                if (item.BatchName == labBatch) continue;

                                item.BatchName = labBatch;

                                logger.LogEvent($"-------- Updated {sampleKey} with {labBatch}");
                            }

                            if (item != null)
                            {
                                Core.AddOrUpdateEntityItem("Sample", item);
                                cnt++;
                            }
                        }
                        catch (Exception ex)
                        {
                            var sampt = Convert.ToString(row["ID_NUMERIC"].DbNullToNull());
                            string msg = $"Error Syncing record Sample.{sampt} : {ex.ToString()}";
                            logger.LogError(msg);

                            //Write a special journal entry to reprocess this record later.
                            var journal = CreateJournalIndex(sampt, DateTime.Now);
                            journal.LastError = ex.ToString();
                            logger.SaveObject(journal, sampt);
                        }


                    }
                    // These paging steps run only when the page query succeeds; after a caught
                    // failure the next iteration uses the same row bounds.
                    if (dt.Rows.Count < 199) break;
                    startRow = endRow + 1;
                    endRow += 200;
                }
                catch (Exception ex)
                {
                    logger.LogError(ex);
                }
            }

            logger.LogEvent($"END: We got {cnt} samples for {facility.Name}.");
            logger.LogEvent("--------------------------------------------------------------------");
            logger.LogEvent("COMPLETED!!!!!!");
            logger.CompleteLog();
            return facility.Key;
        }
        #endregion


        #region Create Journal Index from Key and Stamp

        /// <summary>
        /// This method will create a Journal Index with the specificed unique key, and stamp.  It is especially useful for updating
        /// a specific sample that had an error on the previouse sync.
        /// </summary>
        /// <param name="uniqueKey"></param>
        /// <param name="stamp"></param>
        /// <returns></returns>
        public SyncIndex CreateJournalIndex(String uniqueKey, DateTime stamp)
        {
            // The journal describes an Update of a Sample coming from the lab side, with a fresh
            // GUID as its client sync id.
            SyncIndex journal = new SyncIndex()
            {
                ALDANIXEntityName = "Sample",
                ClientSyncId = Guid.NewGuid().ToString(),
                CrudAction = "Update",
                SyncFrom = Globals.KeyName
            };
            // The key is stored under Globals.KeyName, the same name GetALDANIXModel reads it back
            // from.
            journal.SetKey(Globals.KeyName, uniqueKey);

            //Always start by Jumping to the Front of Line.
            journal.Priority = 900;
            // The stamp is whatever the caller passes; FixSampleBatchNumber passes the current
            // time.
            journal.Stamp = stamp;
            return journal;
        }


        #endregion

    }
}
