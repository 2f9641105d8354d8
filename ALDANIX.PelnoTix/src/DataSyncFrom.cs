/*
 * Reads records from a LIMS through LIMSML request documents and turns them into sync objects.
 * Every request starts from GetDocument, which adds user and password headers from the global
 * settings. DataAccess then sends the XML and returns either a table or a raw response.
 * GetSyncUpdates pages through the trigger entity for entries whose status is not PROCESSED,
 * fetches each entry's current record by its id field and converts it with the same row converters
 * that GetAllRecords applies to a full paged FIND. Cleanup sends a resource template for one
 * finished trigger, and IsReadyToSync probes the server with a PING.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using ALDANIX.Business;
using ALDANIX.Business.Admin;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Settings;
using Thermo.SM.LIMSML.Helper.High;
using Thermo.SM.LIMSML.Helper.Low;

namespace ALDANIX.PelnoTix
{
    /// <summary>
    /// Implements the sync-source contract. The public calls are independent requests that share no
    /// state other than the settings, so they can be made in any order.
    /// </summary>
    public class DataSyncFrom : ALDANIX.Business.DataSynchronization.IDataSyncFrom
    {
        /// <summary>
        /// Reads Globals.Settings on every access, so a credential change there reaches the next
        /// document built by GetDocument.
        /// </summary>
        private MySettings Settings { get { return Globals.Settings; } }
        /// <summary>
        /// Holds the object passed to Setup; it stays null until Setup runs.
        /// </summary>
        private SyncSettings AppSettings { get; set; }                

        public DataSyncFrom()
        {

        }

        /// <summary>
        /// Reports reachability only: it returns true when ProcessCommand completes without
        /// throwing and false on any exception, whatever the response contains.
        /// </summary>
        public bool IsReadyToSync()
        {
            var synclist = new List<object>();
            const string entityType = "SYSTEM";

            RichDocument doc = GetDocument();
            // ResponseType.Non is set because only the success or failure of the call matters
            // here, not a returned payload.
            doc.SetResponseType(ResponseType.Non);

            Entity entity = doc.AddEntity(entityType);
            // PING is sent against the SYSTEM entity, so the probe depends on no data table
            // existing.
            Thermo.SM.LIMSML.Helper.Low.Action action = entity.AddAction("PING");

            action.AddParameter("MESSAGE", "Are you ready to sync");

            // The catch swallows every exception type, including authentication and transport
            // failures, and turns each into false.
            try
            {
                var xml = DataAccess.ProcessCommand(doc.Xml);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Fills the text template named UpdateSyncToProcessed.xml with the trigger's SyncKey and
        /// the configured credentials, then sends it. The template is edited as plain text, and the
        /// XML sent is whatever results from the three replacements. The response is not inspected,
        /// so a failure only surfaces if ProcessCommand throws.
        /// </summary>
        public void Cleanup(SyncInfo finishedItem)
        {
            var xml = DataAccess.GetResourceText("UpdateSyncToProcessed.xml");
            // SyncKey is the trimmed _KEY0 value that GetSyncUpdates stored, so the same key
            // round-trips back to the trigger record.
            xml = xml.Replace("@id", finishedItem.SyncKey);
            xml = xml.Replace("@username", Settings.LimsUser);
            xml = xml.Replace("@password", Settings.LimsPass);

            var doc = DataAccess.ProcessCommand(xml);
        }

        /// <summary>
        /// Builds one SEARCH request on the trigger entity and re-sends it page by page until a
        /// short page arrives. Each trigger row yields a SyncInfo that holds the event type, entity
        /// name, entity key, event date and the converted current record of that entity. Triggers
        /// stay in the result until their STATUS becomes PROCESSED, which is why Cleanup is called
        /// per finished item.
        /// </summary>
        public List<SyncInfo> GetSyncUpdates(DateTime lastStamp)
        {
            var synclist = new List<SyncInfo>();
            const string entityType = "bpc_iconnect_trigger";

            RichDocument doc = GetDocument();
            // A full response is needed because the loop reads the returned rows into a DataTable.
            doc.SetResponseType(ResponseType.Full);

            Entity entity = doc.AddEntity(entityType);
            Thermo.SM.LIMSML.Helper.Low.Action action = entity.AddAction("SEARCH");

            int page = 1;
            // The page size also serves as the stop test below: a page with fewer than 100 rows is
            // taken as the last one.
            const int pageSize = 100;

            action.AddParameter("BROWSE_ONLY", "False");
            // The filter keeps every trigger whose STATUS is anything other than PROCESSED.
            action.AddParameter("FILTER_1_PROPERTY", "STATUS");
            action.AddParameter("FILTER_1_OPERATOR", "<>");
            action.AddParameter("FILTER_1_VALUE", "PROCESSED");
            action.AddParameter("PAGE", "1");
            action.AddParameter("PAGESIZE", pageSize.ToString());

            // The same action object is reused on every pass, and only its PAGE parameter changes,
            // so doc.Xml must be re-read each time to pick up the new page number.
            while (true)
            {
                // Each pass is a separate round trip. If the server fails, the exception escapes
                // and the rows gathered so far are discarded with the local list.
                var datatable = DataAccess.GetDataTable(doc.Xml);

                // These two loops only write column-derived text to the debug output and do not
                // affect the returned list.
                foreach (DataColumn col in datatable.Columns)
                {
                    System.Diagnostics.Debug.WriteLine($"public string {ConvertFieldToPropertyName(col.Caption)} --");
                }

                foreach (DataColumn col in datatable.Columns)
                {
                    System.Diagnostics.Debug.WriteLine($"item.{ConvertFieldToPropertyName(col.Caption)} = Convert.ToString(row[\"{col.ColumnName}\"].DbNullToNull());");
                }

                foreach (DataRow row in datatable.Rows)
                {
                    // ENTITY_TYPE is passed to GetRecordFromEntity and ConvertRowIntoObject as is,
                    // without going through ConvertEntityNameToBP. The converters match it without
                    // regard to case, for example "Sample" or "SAMPLE" both select
                    // ConvertToSample.
                    var entityName = Convert.ToString(row["ENTITY_TYPE"].DbNullToNull());
                    // The key is trimmed because it is used as a filter value in the lookup and
                    // stored as EntityLimsKey. If the column gives null, the trim only works
                    // because Convert.ToString returns an empty string for a null object.
                    var entityKey = Convert.ToString(row["ENTITY_ID"].DbNullToNull()).Trim();

                    var eventType = Convert.ToString(row["EVENT_TYPE"].DbNullToNull());
                    // If the event date comes back null, Convert.ToDateTime yields
                    // DateTime.MinValue rather than throwing, so the Stamp then reads as the
                    // earliest date. A non-date string would throw instead.
                    var stamp = Convert.ToDateTime(row["EVENT_DATE"].DbNullToNull());

                    // This makes one extra server round trip per trigger row; a page of 100
                    // triggers costs 101 requests.
                    var origrow = GetRecordFromEntity(entityName, entityKey);
                    // When the record is no longer found, or the entity name has no converter,
                    // InfoObject ends up null while the SyncInfo is still added, so consumers must
                    // handle a null InfoObject.
                    var obj = origrow != null ? ConvertRowIntoObject(origrow, entityName) : null;

                    var syncinfo = new SyncInfo();
                    syncinfo.SyncKey = Convert.ToString(row["_KEY0"].DbNullToNull()).Trim();

                    syncinfo.Action = eventType;
                    syncinfo.EntityName = entityName;
                    syncinfo.EntityLimsKey = entityKey;
                    syncinfo.Stamp = stamp;
                    syncinfo.InfoObject = obj;

                    synclist.Add(syncinfo);
                }

                // Example: 250 pending triggers give pages of 100, 100 and 50 rows, and the third
                // page stops the loop. With exactly 200, a third request returns 0 rows and ends
                // it.
                if (datatable.Rows.Count < pageSize)
                    break;

                page++;
                action.Parameters["PAGE"].Value = page.ToString();
            }

            return synclist;
        }

        /// <summary>
        /// Takes an application-side entity name, maps it to the LIMS entity, and collects every
        /// record of that entity through a paged FIND, converting each row. Names without a mapping
        /// give an empty list without contacting the server.
        /// </summary>
        public List<object> GetAllRecords(string entityName)
        {
            var synclist = new List<object>();

            // The mapping is case-insensitive. A null entityName would throw inside
            // ConvertEntityNameToBP before this check runs.
            var realEntityName = ConvertEntityNameToBP(entityName);
            if (string.IsNullOrEmpty(realEntityName))
                return new List<object>();
            

            RichDocument doc = GetDocument();
            doc.SetResponseType(ResponseType.Full);

            Entity entity = doc.AddEntity(realEntityName);
            // FIND takes no filter here, so every record of the entity is requested, 100 per page.
            Thermo.SM.LIMSML.Helper.Low.Action action = entity.AddAction("FIND");

            int page = 1;
            const int pageSize = 100;

            action.AddParameter("PAGE", "1");
            action.AddParameter("PAGESIZE", pageSize.ToString());
            // SCHEMA is requested as True alongside the data, and DataAccess.GetDataTable shapes
            // the response into the table read below.
            action.AddParameter("SCHEMA", "True");

            while (true)
            {
                var datatable = DataAccess.GetDataTable(doc.Xml);

                foreach (DataColumn col in datatable.Columns)
                {
                    System.Diagnostics.Debug.WriteLine($"public string {ConvertFieldToPropertyName(col.Caption)} --");
                }

                foreach (DataColumn col in datatable.Columns)
                {
                    System.Diagnostics.Debug.WriteLine($"item.{ConvertFieldToPropertyName(col.Caption)} = Convert.ToString(row[\"{col.ColumnName}\"].DbNullToNull());");
                }

                foreach (DataRow row in datatable.Rows)
                {
                    // The original application-side name, not the mapped LIMS name, is passed on,
                    // because ConvertRowIntoObject switches on the application-side names.
                    var obj = ConvertRowIntoObject(row, entityName);
                    // Rows are only dropped when no converter matches the name. In practice that
                    // cannot happen once the mapping succeeded, since both switches list the same
                    // five names.
                    if (obj != null)
                        synclist.Add(obj);
                }

                // Uses the same short-page stop rule as GetSyncUpdates. A table with 300 rows
                // therefore takes four requests, the last returning nothing.
                if (datatable.Rows.Count < pageSize)
                    break;

                page++;
                action.Parameters["PAGE"].Value = page.ToString();
            }

            return synclist;
        }

        /// <summary>
        /// Looks up one record by the entity's id field with an equality SEARCH and returns the
        /// first matching row, or null when nothing matches. Only the first row is used, so if the
        /// id field is not unique, any extra matches are ignored.
        /// </summary>
        private DataRow GetRecordFromEntity(string entityName, string recordId)
        {
            RichDocument doc = GetDocument();
            doc.SetResponseType(ResponseType.Full);

            // The id field is chosen by entity name. "sample" filters on ID_NUMERIC, while
            // "samplepoint" and "facility" filter on Identity.
            var idfield = GetIdFieldForEntity(entityName);

            // The entity name is used here exactly as given, so it must already be a name the
            // server accepts for AddEntity.
            Entity entity = doc.AddEntity(entityName);
            Thermo.SM.LIMSML.Helper.Low.Action action = entity.AddAction("SEARCH");

            action.AddParameter("BROWSE_ONLY", "False");
            action.AddParameter("FILTER_1_PROPERTY", idfield);
            action.AddParameter("FILTER_1_OPERATOR", "=");
            action.AddParameter("FILTER_1_VALUE", recordId);

            var datatable = DataAccess.GetDataTable(doc.Xml);
            // The returned DataRow still belongs to its DataTable, and the row converters read its
            // columns by name.
            if (datatable.Rows.Count > 0)
                return datatable.Rows[0];

            return null;
        }


        /// <summary>
        /// Example: "SAMPLE NAME (TEXT)" lowers to "sample name (text)", title-cases to "Sample
        /// Name (Text)", and the removal of spaces, parentheses and slashes leaves
        /// "SampleNameText". Both ToLower and ToTitleCase use the current thread culture, so the
        /// output can differ between cultures.
        /// </summary>
        string ConvertFieldToPropertyName(string name)
        {
            var myCI = Thread.CurrentThread.CurrentCulture;
            var myTI = myCI.TextInfo;
            // Lower-casing first is required, because ToTitleCase leaves words that are entirely
            // upper case unchanged.
            string str = myTI.ToTitleCase(name.ToLower());
            return str.Replace(" ", "").Replace("(", "").Replace(")", "").Replace("\\", "").Replace("/", "");
        }

        /// <summary>
        /// Only stores the settings; no request is sent here.
        /// </summary>
        public void Setup(SyncSettings settings)
        {
            AppSettings = settings;
        }

        /// <summary>
        /// Maps single-letter status codes to words, for example "A" to "Amended". Any other value,
        /// including null or lower-case letters, falls through to "Other".
        /// </summary>
        private string GetStatusCode(string code)
        {
            switch (code)
            {
                case "F":
                    return "Final";

                case "P":
                    return "Prelim";

                case "A":
                    return "Amended";

                case "C":
                    return "Corrected";

                default:
                    return "Other";
            }
        }

        /// <summary>
        /// Every request gets a fresh document, so parameters from one call never leak into
        /// another. Both header values are read from the current global settings at the moment of
        /// the call.
        /// </summary>
        RichDocument GetDocument()
        {
            RichDocument doc = new RichDocument();
            doc.AddHeader("USER", Settings.LimsUser);
            doc.AddHeader("PASSWORD", Settings.LimsPass);
            return doc;
        }

        /// <summary>
        /// Translates application-side entity names to LIMS entity names without regard to case,
        /// for example "Facility" becomes "CUSTOMER" and "result" becomes "samp_test_result".
        /// Unknown names return an empty string, which GetAllRecords treats as "nothing to fetch".
        /// </summary>
        string ConvertEntityNameToBP(string entityName)
        {
            switch (entityName.ToLower())
            {
                case "samplepoint": return "SAMPLE_POINT";
                case "sample": return "SAMPLE";
                case "facility": return "CUSTOMER";
                // The test entity name is kept in lower case, unlike the other mapped names.
                case "test": return "test";
                case "result": return "samp_test_result";
                default: return "";
            }
        }

        /// <summary>
        /// Routes a row to the converter matching the entity name, ignoring case. It returns null
        /// for any other name, and callers treat null as "no object".
        /// </summary>
        private object ConvertRowIntoObject(DataRow row, string entityName)
        {
            switch (entityName.ToLower())
            {
                case "samplepoint": return ConvertToSamplePoint(row);
                case "sample": return ConvertToSample(row);
                case "facility": return ConvertToFacility(row);
                case "test": return ConvertToTest(row);
                case "result": return ConvertToResult(row);
            }

            return null;
        }

        /// <summary>
        /// Gives the property used to filter a single-record SEARCH. For "result" and for any
        /// unknown name it returns null, and that value is then handed to the request as the filter
        /// property.
        /// </summary>
        string GetIdFieldForEntity(string entityName)
        {
            switch (entityName.ToLower())
            {
                case "samplepoint": return "Identity";
                case "sample": return "ID_NUMERIC";
                case "facility": return "Identity";
                case "test": return "Test_Number";
            }

            return null;
        }

        /// <summary>
        /// Reads every listed column by name, so a row missing any of them makes the DataRow
        /// indexer throw ArgumentException. Null values become 0, false, DateTime.MinValue or an
        /// empty string through the Convert calls, while text that cannot be parsed as the target
        /// type throws.
        /// </summary>
        ResultInfo ConvertToResult(DataRow row)
        {
            var model = new ResultInfo();
            

            model.IdNumeric = Convert.ToInt32(row["ID_NUMERIC"].DbNullToNull());
            model.TestNumber = Convert.ToString(row["TEST_NUMBER"].DbNullToNull());
            model.ComponentName = Convert.ToString(row["COMPONENT_NAME"].DbNullToNull());
            model.JobName = Convert.ToString(row["JOB_NAME"].DbNullToNull());
            model.IdText = Convert.ToString(row["ID_TEXT"].DbNullToNull());
            model.Status = Convert.ToString(row["STATUS"].DbNullToNull());
            model.SampleOldStatus = Convert.ToString(row["SAMPLE_OLD_STATUS"].DbNullToNull());
            model.Compared = Convert.ToBoolean(row["COMPARED"].DbNullToNull());
            model.OnSpec = Convert.ToBoolean(row["ON_SPEC"].DbNullToNull());
            model.ReSampled = Convert.ToBoolean(row["RE_SAMPLED"].DbNullToNull());
            model.OriginalSample = Convert.ToInt32(row["ORIGINAL_SAMPLE"].DbNullToNull());
            model.LinkNumber = Convert.ToInt32(row["LINK_NUMBER"].DbNullToNull());
            model.LoginDate = Convert.ToDateTime(row["LOGIN_DATE"].DbNullToNull());
            model.LoginBy = Convert.ToString(row["LOGIN_BY"].DbNullToNull());
            model.SampledDate = Convert.ToDateTime(row["SAMPLED_DATE"].DbNullToNull());
            model.RecdDate = Convert.ToDateTime(row["RECD_DATE"].DbNullToNull());
            model.DateStarted = Convert.ToDateTime(row["DATE_STARTED"].DbNullToNull());
            model.Starter = Convert.ToString(row["STARTER"].DbNullToNull());
            model.Dateresreq = Convert.ToDateTime(row["DATERESREQ"].DbNullToNull());
            model.DateCompleted = Convert.ToDateTime(row["DATE_COMPLETED"].DbNullToNull());
            model.Completer = Convert.ToString(row["COMPLETER"].DbNullToNull());
            model.Dateresavail = Convert.ToDateTime(row["DATERESAVAIL"].DbNullToNull());
            model.SampleDateAuthorised = Convert.ToDateTime(row["SAMPLE_DATE_AUTHORISED"].DbNullToNull());
            model.Authoriser = Convert.ToString(row["AUTHORISER"].DbNullToNull());
            model.AuthorisationNotes = Convert.ToString(row["AUTHORISATION_NOTES"].DbNullToNull());
            model.Product = Convert.ToString(row["PRODUCT"].DbNullToNull());
            model.ProductVersion = Convert.ToInt32(row["PRODUCT_VERSION"].DbNullToNull());
            model.GradeCode = Convert.ToString(row["GRADE_CODE"].DbNullToNull());
            model.TestsToDo = Convert.ToInt32(row["TESTS_TO_DO"].DbNullToNull());
            model.OnWks = Convert.ToBoolean(row["ON_WKS"].DbNullToNull());
            model.ProjectId = Convert.ToString(row["PROJECT_ID"].DbNullToNull());
            model.BatchName = Convert.ToString(row["BATCH_NAME"].DbNullToNull());
            model.SamplingPoint = Convert.ToString(row["SAMPLING_POINT"].DbNullToNull());
            model.SampleType = Convert.ToString(row["SAMPLE_TYPE"].DbNullToNull());
            model.SampleName = Convert.ToString(row["SAMPLE_NAME"].DbNullToNull());
            model.Description = Convert.ToString(row["DESCRIPTION"].DbNullToNull());
            model.Preparation = Convert.ToString(row["PREPARATION"].DbNullToNull());
            model.Hazard = Convert.ToString(row["HAZARD"].DbNullToNull());
            model.Substance = Convert.ToString(row["SUBSTANCE"].DbNullToNull());
            model.Priority = Convert.ToInt32(row["PRIORITY"].DbNullToNull());
            model.LocationId = Convert.ToString(row["LOCATION_ID"].DbNullToNull());
            model.CustomerId = Convert.ToString(row["CUSTOMER_ID"].DbNullToNull());
            model.InvoiceNumber = Convert.ToString(row["INVOICE_NUMBER"].DbNullToNull());
            model.TestSchedule = Convert.ToString(row["TEST_SCHEDULE"].DbNullToNull());
            model.TemplateId = Convert.ToString(row["TEMPLATE_ID"].DbNullToNull());
            model.CompProdName = Convert.ToString(row["COMP_PROD_NAME"].DbNullToNull());
            model.CompProdVer = Convert.ToInt32(row["COMP_PROD_VER"].DbNullToNull());
            model.CompProdGrade = Convert.ToString(row["COMP_PROD_GRADE"].DbNullToNull());
            model.Standard = Convert.ToBoolean(row["STANDARD"].DbNullToNull());
            model.BatchId = Convert.ToString(row["BATCH_ID"].DbNullToNull());
            model.Analysis = Convert.ToString(row["ANALYSIS"].DbNullToNull());
            model.TestStatus = Convert.ToString(row["TEST_STATUS"].DbNullToNull());
            model.Instrument = Convert.ToString(row["INSTRUMENT"].DbNullToNull());
            model.ReplicateTest = Convert.ToBoolean(row["REPLICATE_TEST"].DbNullToNull());
            model.TestCount = Convert.ToInt32(row["TEST_COUNT"].DbNullToNull());
            model.ResultType = Convert.ToString(row["RESULT_TYPE"].DbNullToNull());
            model.ResultStatus = Convert.ToString(row["RESULT_STATUS"].DbNullToNull());
            model.ResultText = Convert.ToString(row["RESULT_TEXT"].DbNullToNull());
            // RESULT_VALUE is read as a double, while MINIMUM and MAXIMUM go through
            // Convert.ToInt32. A fractional limit is therefore rounded to the nearest integer,
            // with halves going to the even number, so 2.5 becomes 2.
            model.ResultValue = Convert.ToDouble(row["RESULT_VALUE"].DbNullToNull());
            model.Units = Convert.ToString(row["UNITS"].DbNullToNull());
            model.Minimum = Convert.ToInt32(row["MINIMUM"].DbNullToNull());
            model.Maximum = Convert.ToInt32(row["MAXIMUM"].DbNullToNull());
            model.OutOfRange = Convert.ToBoolean(row["OUT_OF_RANGE"].DbNullToNull());
            model.DateResultEntered = Convert.ToDateTime(row["DATE_RESULT_ENTERED"].DbNullToNull());
            model.ResultEnteredBy = Convert.ToString(row["RESULT_ENTERED_BY"].DbNullToNull());
            model.DateResultAuthorised = Convert.ToDateTime(row["DATE_RESULT_AUTHORISED"].DbNullToNull());
            model.ResultAuthoriser = Convert.ToString(row["RESULT_AUTHORISER"].DbNullToNull());

            // A result has no single key column here, so the key combines two fields. For example,
            // test number "1042" and component "pH" give "1042 - pH".
            model.LimsKey = $"{model.TestNumber} - {model.ComponentName}";

            return model;
        }

        /// <summary>
        /// Converts a test row. Its LimsKey is the TEST_NUMBER text, the same column that
        /// GetIdFieldForEntity names Test_Number for single-record lookups.
        /// </summary>
        TestInfo ConvertToTest(DataRow row)
        {
            var model = new TestInfo();
            var iden = Convert.ToString(row["TEST_NUMBER"].DbNullToNull());
            model.LimsKey = iden;

            model.TestNumber = Convert.ToString(row["TEST_NUMBER"].DbNullToNull());
            model.Analysis = Convert.ToString(row["ANALYSIS"].DbNullToNull());
            // SAMPLE is read as an integer, so it must hold a numeric value or be null.
            model.Sample = Convert.ToInt32(row["SAMPLE"].DbNullToNull());
            model.Preparation = Convert.ToString(row["PREPARATION"].DbNullToNull());
            model.TestCount = Convert.ToInt32(row["TEST_COUNT"].DbNullToNull());
            model.Status = Convert.ToString(row["STATUS"].DbNullToNull());
            model.OldStatus = Convert.ToString(row["OLD_STATUS"].DbNullToNull());
            model.DateStarted = Convert.ToDateTime(row["DATE_STARTED"].DbNullToNull());
            model.Starter = Convert.ToString(row["STARTER"].DbNullToNull());
            model.DateCompleted = Convert.ToDateTime(row["DATE_COMPLETED"].DbNullToNull());
            model.Completer = Convert.ToString(row["COMPLETER"].DbNullToNull());
            model.DateAuthorised = Convert.ToDateTime(row["DATE_AUTHORISED"].DbNullToNull());
            model.Authoriser = Convert.ToString(row["AUTHORISER"].DbNullToNull());
            model.ComponentReplicates = Convert.ToString(row["COMPONENT_REPLICATES"].DbNullToNull());
            model.Worksheet = Convert.ToString(row["WORKSHEET"].DbNullToNull());
            model.WorksheetPosition = Convert.ToString(row["WORKSHEET_POSITION"].DbNullToNull());
            model.ReplicateTest = Convert.ToBoolean(row["REPLICATE_TEST"].DbNullToNull());
            model.Instrument = Convert.ToString(row["INSTRUMENT"].DbNullToNull());
            model.TestPriority = Convert.ToInt32(row["TEST_PRIORITY"].DbNullToNull());
            model.OnSpec = Convert.ToBoolean(row["ON_SPEC"].DbNullToNull());
            model.TestSchedule = Convert.ToString(row["TEST_SCHEDULE"].DbNullToNull());
            model.OrderNum = Convert.ToInt32(row["ORDER_NUM"].DbNullToNull());
            model.HasResultList = Convert.ToBoolean(row["HAS_RESULT_LIST"].DbNullToNull());
            model.ComponentList = Convert.ToString(row["COMPONENT_LIST"].DbNullToNull());
            model.AnalysisVersion = Convert.ToInt32(row["ANALYSIS_VERSION"].DbNullToNull());
            model.PreparationBatch = Convert.ToString(row["PREPARATION_BATCH"].DbNullToNull());
            model.InstrumentBatch = Convert.ToString(row["INSTRUMENT_BATCH"].DbNullToNull());
            model.ParentTest = Convert.ToString(row["PARENT_TEST"].DbNullToNull());
            model.InspectionHeader = Convert.ToString(row["INSPECTION_HEADER"].DbNullToNull());
            model.TriggerRule = Convert.ToString(row["TRIGGER_RULE"].DbNullToNull());
            model.TriggerAnalysis = Convert.ToString(row["TRIGGER_ANALYSIS"].DbNullToNull());
            model.StatDoubleAttFail = Convert.ToBoolean(row["STAT_DOUBLE_ATT_FAIL"].DbNullToNull());
            model.ValidationStatus = Convert.ToString(row["VALIDATION_STATUS"].DbNullToNull());
            model.AuthorisationComment = Convert.ToString(row["AUTHORISATION_COMMENT"].DbNullToNull());
            model.AutoValidate = Convert.ToBoolean(row["AUTO_VALIDATE"].DbNullToNull());
            model.HasIncidents = Convert.ToBoolean(row["HAS_INCIDENTS"].DbNullToNull());
            model.InstrumentType = Convert.ToString(row["INSTRUMENT_TYPE"].DbNullToNull());
            model.InstrumentRequired = Convert.ToBoolean(row["INSTRUMENT_REQUIRED"].DbNullToNull());
            model.WorkflowNode = Convert.ToString(row["WORKFLOW_NODE"].DbNullToNull());
            model.EntityTemplateId = Convert.ToString(row["ENTITY_TEMPLATE_ID"].DbNullToNull());
            model.EntityTemplateVersion = Convert.ToString(row["ENTITY_TEMPLATE_VERSION"].DbNullToNull());
            model.HasAttachments = Convert.ToBoolean(row["HAS_ATTACHMENTS"].DbNullToNull());
            model.Comments = Convert.ToString(row["COMMENTS"].DbNullToNull());

            return model;
        }

        /// <summary>
        /// Converts a sample row. The key is ID_NUMERIC as text, while IdNumeric holds the same
        /// column parsed as an integer, so a value of 17 gives LimsKey "17" and IdNumeric 17.
        /// </summary>
        Sample ConvertToSample(DataRow row)
        {
            var model = new Sample();
            model.LimsKey = Convert.ToString(row["ID_NUMERIC"].DbNullToNull());
            model.AuthorisationNotes = Convert.ToString(row["AUTHORISATION_NOTES"].DbNullToNull());
            model.Authoriser = Convert.ToString(row["AUTHORISER"].DbNullToNull());
            model.AuthoriserId = Convert.ToString(row["AUTHORISER_ID"].DbNullToNull());
            // AUTHORISE_DATE is kept as text, unlike the other date columns, so no date parsing
            // happens for it and an odd format cannot throw here.
            model.AuthoriseDate = Convert.ToString(row["AUTHORISE_DATE"].DbNullToNull());
            model.AutoValidate = Convert.ToBoolean(row["AUTO_VALIDATE"].DbNullToNull());
            model.BatchId = Convert.ToString(row["BATCH_ID"].DbNullToNull());
            model.BatchName = Convert.ToString(row["BATCH_NAME"].DbNullToNull());
            model.Allocation = Convert.ToString(row["BPC_ALLOCATION"].DbNullToNull());
            model.Container = Convert.ToString(row["BPC_CONTAINER"].DbNullToNull());
            model.Department = Convert.ToString(row["BPC_DEPARTMENT"].DbNullToNull());
            model.DescriptionContd = Convert.ToString(row["BPC_DESC_CONTD"].DbNullToNull());
            model.Destination = Convert.ToString(row["BPC_DESTINATION"].DbNullToNull());
            model.BpcDueDate = Convert.ToString(row["BPC_DUE_DATE"].DbNullToNull());
            model.FluidHours = Convert.ToString(row["BPC_FLUID_HOURS"].DbNullToNull());
            model.FluidName = Convert.ToString(row["BPC_FLUID_NAME"].DbNullToNull());
            model.LabSection = Convert.ToString(row["BPC_LAB_SECTION"].DbNullToNull());
            model.Manufacturer = Convert.ToString(row["BPC_MANUFACTURER"].DbNullToNull());
            model.PersonNumber = Convert.ToString(row["BPC_PERSON"].DbNullToNull());
            model.Region = Convert.ToString(row["BPC_REGION"].DbNullToNull());
            model.ReportedProductName = Convert.ToString(row["BPC_RPT_PRODUCT_NAME"].DbNullToNull());
            model.BpcSampleNotes = Convert.ToString(row["BPC_SAMPLE_NOTES"].DbNullToNull());
            model.SpecialInstructions = Convert.ToString(row["BPC_SPECIAL_INSTRUCT"].DbNullToNull());
            model.Submitter = Convert.ToString(row["BPC_SUBMITTER"].DbNullToNull());
            model.SubDepartment = Convert.ToString(row["BPC_SUB_DEPARTMENT"].DbNullToNull());
            model.SubProject = Convert.ToString(row["BPC_SUB_PROJECT"].DbNullToNull());
            model.SystemHours = Convert.ToString(row["BPC_SYSTEM_HOURS"].DbNullToNull());
            model.Certificate = Convert.ToInt32(row["CERTIFICATE"].DbNullToNull());
            model.Comments = Convert.ToString(row["COMMENTS"].DbNullToNull());
            model.Compared = Convert.ToBoolean(row["COMPARED"].DbNullToNull());
            model.Completer = Convert.ToString(row["COMPLETER"].DbNullToNull());
            model.CompositeStatus = Convert.ToString(row["COMPOSITE_STATUS"].DbNullToNull());
            model.CompProdGrade = Convert.ToString(row["COMP_PROD_GRADE"].DbNullToNull());
            model.CompProdName = Convert.ToString(row["COMP_PROD_NAME"].DbNullToNull());
            model.CompProdVer = Convert.ToInt32(row["COMP_PROD_VER"].DbNullToNull());
            model.CustomerId = Convert.ToString(row["CUSTOMER_ID"].DbNullToNull());
            model.DateResAvail = Convert.ToDateTime(row["DATERESAVAIL"].DbNullToNull());
            model.DateResReq = Convert.ToDateTime(row["DATERESREQ"].DbNullToNull());
            model.DateStartTest = Convert.ToDateTime(row["DATESTARTTEST"].DbNullToNull());
            model.DateAuthorised = Convert.ToDateTime(row["DATE_AUTHORISED"].DbNullToNull());
            model.DateCompleted = Convert.ToDateTime(row["DATE_COMPLETED"].DbNullToNull());
            model.DateStarted = Convert.ToDateTime(row["DATE_STARTED"].DbNullToNull());
            model.Description = Convert.ToString(row["DESCRIPTION"].DbNullToNull());
            model.DynamicProduct = Convert.ToString(row["DYNAMIC_PRODUCT"].DbNullToNull());
            model.EntityTemplateId = Convert.ToString(row["ENTITY_TEMPLATE_ID"].DbNullToNull());
            model.EntityTemplateVersion = Convert.ToInt32(row["ENTITY_TEMPLATE_VERSION"].DbNullToNull());
            model.GradeCode = Convert.ToString(row["GRADE_CODE"].DbNullToNull());
            model.GradeName = Convert.ToString(row["GRADE_NAME"].DbNullToNull());
            model.HasAttachments = Convert.ToBoolean(row["HAS_ATTACHMENTS"].DbNullToNull());
            model.HasComposite = Convert.ToBoolean(row["HAS_COMPOSITE"].DbNullToNull());
            model.HasIncidents = Convert.ToBoolean(row["HAS_INCIDENTS"].DbNullToNull());
            model.HasSplit = Convert.ToBoolean(row["HAS_SPLIT"].DbNullToNull());
            // Two hazard columns are read: HAZARD goes to Hazard1, while BPC_HAZARD fills Hazard.
            model.Hazard1 = Convert.ToString(row["HAZARD"].DbNullToNull());
            model.Hazard = Convert.ToString(row["BPC_HAZARD"].DbNullToNull());
            model.IdNumeric = Convert.ToInt32(row["ID_NUMERIC"].DbNullToNull());
            model.IdText = Convert.ToString(row["ID_TEXT"].DbNullToNull());
            model.InspectionHeader = Convert.ToString(row["INSPECTION_HEADER"].DbNullToNull());
            model.InvoiceNumber = Convert.ToString(row["INVOICE_NUMBER"].DbNullToNull());
            model.IsComposite = Convert.ToBoolean(row["IS_COMPOSITE"].DbNullToNull());
            model.IsSplit = Convert.ToBoolean(row["IS_SPLIT"].DbNullToNull());
            // JOBNAME and JOB_NAME are separate columns, and both must exist in the row.
            model.Jobname = Convert.ToString(row["JOBNAME"].DbNullToNull());
            model.JobName = Convert.ToString(row["JOB_NAME"].DbNullToNull());
            model.LinkNumber = Convert.ToInt32(row["LINK_NUMBER"].DbNullToNull());
            model.Location = Convert.ToString(row["LOCATION"].DbNullToNull());
            model.LocationId = Convert.ToString(row["LOCATION_ID"].DbNullToNull());
            model.LoginBy = Convert.ToString(row["LOGIN_BY"].DbNullToNull());
            model.LoginDate = Convert.ToDateTime(row["LOGIN_DATE"].DbNullToNull());
            model.OldStatus = Convert.ToString(row["OLD_STATUS"].DbNullToNull());
            model.OnSpec = Convert.ToBoolean(row["ON_SPEC"].DbNullToNull());
            model.OnWks = Convert.ToBoolean(row["ON_WKS"].DbNullToNull());
            model.OriginalSample = Convert.ToInt32(row["ORIGINAL_SAMPLE"].DbNullToNull());
            // Likewise, ORIGINAL_SAMPLE and ORIG_SAMPLE are both read as integers into separate
            // properties.
            model.OrigSample = Convert.ToInt32(row["ORIG_SAMPLE"].DbNullToNull());
            model.Preparation = Convert.ToString(row["PREPARATION"].DbNullToNull());
            model.PreparationId = Convert.ToString(row["PREPARATION_ID"].DbNullToNull());
            model.Priority = Convert.ToInt32(row["PRIORITY"].DbNullToNull());
            model.Product = Convert.ToString(row["PRODUCT"].DbNullToNull());
            model.ProductName = Convert.ToString(row["PRODUCT_NAME"].DbNullToNull());
            model.ProductVersion = Convert.ToInt32(row["PRODUCT_VERSION"].DbNullToNull());
            model.ProjectId = Convert.ToString(row["PROJECT_ID"].DbNullToNull());
            model.RecdDate = Convert.ToDateTime(row["RECD_DATE"].DbNullToNull());
            model.ReplicateLinkNo = Convert.ToInt32(row["REPLICATE_LINK_NO"].DbNullToNull());
            model.ReSampled = Convert.ToBoolean(row["RE_SAMPLED"].DbNullToNull());
            model.SampledDate = Convert.ToDateTime(row["SAMPLED_DATE"].DbNullToNull());
            model.SampleName = Convert.ToString(row["SAMPLE_NAME"].DbNullToNull());
            model.SampleType = Convert.ToString(row["SAMPLE_TYPE"].DbNullToNull());
            model.SamplingPoint = Convert.ToString(row["SAMPLING_POINT"].DbNullToNull());
            model.SamplingProcedure = Convert.ToString(row["SAMPLING_PROCEDURE"].DbNullToNull());
            model.Standard = Convert.ToBoolean(row["STANDARD"].DbNullToNull());
            model.StandardId = Convert.ToString(row["STANDARD_ID"].DbNullToNull());
            model.StandardType = Convert.ToString(row["STANDARD_TYPE"].DbNullToNull());
            model.StandardVersion = Convert.ToInt32(row["STANDARD_VERSION"].DbNullToNull());
            model.Starter = Convert.ToString(row["STARTER"].DbNullToNull());
            model.Status = Convert.ToString(row["STATUS"].DbNullToNull());
            model.Substance = Convert.ToString(row["SUBSTANCE"].DbNullToNull());
            model.TemplateId = Convert.ToString(row["TEMPLATE_ID"].DbNullToNull());
            model.TestsToDo = Convert.ToInt32(row["TESTS_TO_DO"].DbNullToNull());
            model.TestSchedule = Convert.ToString(row["TEST_SCHEDULE"].DbNullToNull());
            model.TotalElements = Convert.ToInt32(row["TOTAL_ELEMENTS"].DbNullToNull());
            model.WorkflowNode = Convert.ToString(row["WORKFLOW_NODE"].DbNullToNull());
            model.WorkProfile = Convert.ToString(row["WORK_PROFILE"].DbNullToNull());


            return model;
        }

        /// <summary>
        /// Converts a sample point row keyed by IDENTITY, which is also copied into Identity. The
        /// single-record lookup filters on the matching Identity field.
        /// </summary>
        SamplePointInfo ConvertToSamplePoint(DataRow row)
        {
            var model = new SamplePointInfo();
            model.LimsKey = Convert.ToString(row["IDENTITY"].DbNullToNull());

            model.Identity = Convert.ToString(row["IDENTITY"].DbNullToNull());
            model.GroupId = Convert.ToString(row["GROUP_ID"].DbNullToNull());
            model.PointLocation = Convert.ToString(row["POINT_LOCATION"].DbNullToNull());
            model.SampleType = Convert.ToString(row["SAMPLE_TYPE"].DbNullToNull());
            model.Description = Convert.ToString(row["DESCRIPTION"].DbNullToNull());
            model.ModifiedOn = Convert.ToDateTime(row["MODIFIED_ON"].DbNullToNull());
            model.ModifiedBy = Convert.ToString(row["MODIFIED_BY"].DbNullToNull());
            model.Modifiable = Convert.ToBoolean(row["MODIFIABLE"].DbNullToNull());
            model.Removeflag = Convert.ToBoolean(row["REMOVEFLAG"].DbNullToNull());
            model.Name = Convert.ToString(row["NAME"].DbNullToNull());
            model.HasAttachments = Convert.ToBoolean(row["HAS_ATTACHMENTS"].DbNullToNull());
            model.CustomerMlp = Convert.ToString(row["BPC_CUSTOMER_MLP"].DbNullToNull());
            model.Customer = Convert.ToString(row["BPC_CUSTOMER"].DbNullToNull());
            model.CustomerSystemId = Convert.ToString(row["BPC_CUST_SYSTEM"].DbNullToNull());
            model.Product = Convert.ToString(row["BPC_PRODUCT"].DbNullToNull());
            model.ReportedProductName = Convert.ToString(row["BPC_RPT_PRODUCT_NAME"].DbNullToNull());
            model.DateSystemCharged = Convert.ToDateTime(row["BPC_DATE_SYS_CHARGED"].DbNullToNull());
            model.TestPackage = Convert.ToString(row["BPC_TEST_PACKAGE"].DbNullToNull());
            model.SystemCapacity = Convert.ToInt32(row["BPC_SYSTEM_CAPACITY"].DbNullToNull());
            model.SystemCapacityUnits = Convert.ToString(row["BPC_SYSTEM_CAP_UNITS"].DbNullToNull());
            model.SystemOperation = Convert.ToString(row["BPC_SYSTEM_OPERATION"].DbNullToNull());
            model.MachineMaterial = Convert.ToString(row["BPC_MACHINE_MATERIAL"].DbNullToNull());
            model.FiltrationTypeSpecification = Convert.ToString(row["BPC_FILT_TYPE_SPEC"].DbNullToNull());
            model.ToolType = Convert.ToString(row["BPC_TOOL_TYPE"].DbNullToNull());
            // The concentration limits are parsed as doubles, so fractional values are kept as
            // they are.
            model.MinimumConcentration = Convert.ToDouble(row["BPC_MIN_CONC"].DbNullToNull());
            model.MaximumConcentration = Convert.ToDouble(row["BPC_MAX_CONC"].DbNullToNull());
            model.ChemistOwner = Convert.ToString(row["BPC_CHEMIST_OWNER"].DbNullToNull());
            model.People = Convert.ToString(row["BPC_PEOPLE"].DbNullToNull());
            model.PurposeOfLsr = Convert.ToString(row["BPC_PURPOSE"].DbNullToNull());
            model.Manufacturer = Convert.ToString(row["BPC_MANUFACTURER"].DbNullToNull());
            model.CopiesDistribution = Convert.ToInt32(row["BPC_COPIES"].DbNullToNull());
            model.SampleTemplate = Convert.ToString(row["BPC_SAMPLE_TEMPLATE"].DbNullToNull());
            model.EquipmentDescription = Convert.ToString(row["BPC_EQUIPMENT_DESC"].DbNullToNull());
            model.EquipmentType = Convert.ToString(row["BPC_EQUIPMENT_TYPE"].DbNullToNull());
            model.EquipmentModel = Convert.ToString(row["BPC_EQUIPMENT_MODEL"].DbNullToNull());
            model.EquipmentSerialNumber = Convert.ToString(row["BPC_EQUIPMENT_SER_NO"].DbNullToNull());
            model.FluidName = Convert.ToString(row["BPC_FLUID_NAME"].DbNullToNull());
            model.ApplicationNotes = Convert.ToString(row["BPC_APP_NOTES"].DbNullToNull());
            // The sampling frequency goes through Convert.ToInt32. A fractional value is rounded,
            // while a non-numeric string throws FormatException.
            model.SampleFrequencyWeeks = Convert.ToInt32(row["BPC_SAMPLE_FREQ"].DbNullToNull());
            model.ReportType = Convert.ToString(row["BPC_REPORT_TYPE"].DbNullToNull());
            model.ActiveStatus = Convert.ToBoolean(row["BPC_ACTIVE_STATUS"].DbNullToNull());


            return model;
        }

        /// <summary>
        /// Converts a customer row into a facility object, keyed by IDENTITY. The address lines are
        /// mapped by position: ADDRESS1 and ADDRESS2 fill the street lines, ADDRESS3 the city,
        /// ADDRESS4 the state, ADDRESS5 the zip code and ADDRESS6 the country.
        /// </summary>
        FacilityInfo ConvertToFacility(DataRow row)
        {
            var model = new FacilityInfo();
            model.LimsKey = Convert.ToString(row["IDENTITY"].DbNullToNull());

            model.GroupId = Convert.ToString(row["GROUP_ID"].DbNullToNull());
            model.Name = Convert.ToString(row["COMPANY_NAME"].DbNullToNull());
            model.Address = Convert.ToString(row["ADDRESS1"].DbNullToNull());
            model.Address2 = Convert.ToString(row["ADDRESS2"].DbNullToNull());
            model.City = Convert.ToString(row["ADDRESS3"].DbNullToNull());
            model.State = Convert.ToString(row["ADDRESS4"].DbNullToNull());
            model.ZipCode = Convert.ToString(row["ADDRESS5"].DbNullToNull());
            model.Country = Convert.ToString(row["ADDRESS6"].DbNullToNull());
            model.PhoneMain = Convert.ToString(row["PHONE_NUM"].DbNullToNull());
            model.DefaultContactLastName = Convert.ToString(row["CONTACT"].DbNullToNull());
            // The modification time and user fill Stamp and CreatedByName, so these reflect the
            // last change rather than creation.
            model.Stamp = Convert.ToDateTime(row["MODIFIED_ON"].DbNullToNull());
            model.CreatedByName = Convert.ToString(row["MODIFIED_BY"].DbNullToNull());
            model.Url = Convert.ToString(row["WEB_PAGE"].DbNullToNull());
            model.Email = Convert.ToString(row["EMAIL"].DbNullToNull());
            model.Owner = Convert.ToString(row["NAME"].DbNullToNull());
            model.LabTypeOther = Convert.ToString(row["BPC_DISTRIBUTOR"].DbNullToNull());
            model.FacilityType = Convert.ToString(row["BPC_CUSTOMER_TYPE"].DbNullToNull());


            return model;
        }
    }
}
