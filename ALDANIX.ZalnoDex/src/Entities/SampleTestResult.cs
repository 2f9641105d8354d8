using ALDANIX.Business.Entity;
using ALDANIX.Business.Entity.Environmental;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ALDANIX.ZalnoDex.Entities
{
    /// <summary>
    /// LIMS-side handler for sample test result rows. Reads come from the WEB_SAMP_TEST_RESULT
    /// table, and adds and updates always report success without writing anything.
    /// </summary>
    public class SampleTestResult : IEntity
    {
        #region private properties
        private AppSettings Settings
        {
            get
            {
                return Globals.Settings;
            }
        }
        private ALDANIX.Business.DataSynchronization.ICoreConnection Core
        {
            get
            {
                return Globals.Core;
            }
        }
        private SyncSettings SyncSettings
        {
            get
            {
                return Globals.SyncSettings;
            }
        }

        /// <summary>
        /// Used as the table name in every query and as the prefix of each logger name, so renaming
        /// it changes both.
        /// </summary>
        private string SMEntityName
        {
            get
            {
                return "WEB_SAMP_TEST_RESULT";
            }
        }
        #endregion

        //Public Methods

        /// <summary>
        /// Add the new record to LIMS - not used at this time
        /// </summary>
        /// <param name="itemJson">Entity Json</param>
        /// <returns>MessageResponse</returns>
        public MessageResponse AddNewItem(string itemJson)
        {
            // Always succeeds without touching LIMS, so callers cannot tell this from a real
            // write.
            return new MessageResponse() { Result = true };
        }
        /// <summary>
        /// Update the existing record in LIMS
        /// </summary>
        /// <param name="origRec">Orignal ALDANIX Json record</param>
        /// <param name="itemJson">Entity Json</param>
        /// <returns>MessageResponse</returns>
        public MessageResponse UpdateItem(string origRec, string itemJson)
        {
            // Always succeeds and ignores both arguments.
            return new MessageResponse() { Result = true };
        }

        /// <summary>
        /// Get the ALDANIX Model to compare to - used for doing seed changes and returning existing model
        /// </summary>
        /// <param name="journal">Journal item with the key</param>
        /// <returns>ALDANIX Model Object</returns>
        public object GetALDANIXModel(ALDANIX.Business.Journals.SyncIndex journal)
        {
            // The journal key is matched against the trimmed _NAME column, and only the first
            // matching row is used.
            var key = journal.GetKey(Globals.KeyName);

            var dataTable = GetRecords("_NAME", key);

            // Set before the lookup, so the journal is relabelled even when null is returned.
            journal.ALDANIXEntityName = "Sample";

            if(dataTable.Rows.Count > 0)
            {
                return ConvertToALDANIX(dataTable.Rows[0]);
            }

            return null;
        }
        /// <summary>
        /// Gets each Record from the LIMS and processes it
        /// </summary>
        /// <param name="processRecord">Method to Process the Record</param>
        public void GetEachRecord(Action<dynamic> processRecord)
        {
            // The Guid gives each run its own log name, so concurrent runs do not share one.
            var processLogger = new Logger($"{ SMEntityName }.GetEachRecord-{ Guid.NewGuid().ToString() }", true);

            // Example: the pager is called with (1, 200), then (201, 400), then (401, 600), as the
            // second number grows by 200 each pass.
            int startRow = 1;
            int rowCount = 200;
            string currentRec = string.Empty;

            // No filter here; every row is read, and the ConvertToALDANIX checks decide which
            // ones reach processRecord.
            var sql = $@"Select * From {SMEntityName} WITH (NOLOCK)";

            while (true)
            {
                var dt = DataAccess.GetPageDataTable(sql, null, startRow, rowCount, "COMPONENT_NAME");

                // Each row has its own try block, so a failing row is logged and the rest of the
                // page still runs.
                foreach (DataRow dataRow in dt.Rows)
                {
                    //first get the record key
                    try
                    {
                        // The key is taken before conversion so the error log can name the row. If
                        // this read throws, the log shows the previous row's key.
                        currentRec = dataRow["IDENTITY"].DbNullToNull()?.ToString();

                        var aldanixModel = ConvertToALDANIX(dataRow);

                        if (aldanixModel != null)
                        {
                            processRecord.Invoke(aldanixModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        processLogger.LogError($"ERROR With {currentRec} ----- {ex.ToString()}");
                    }
                }

                // The loop stops at the first page that returns fewer than 99 rows.
                if (dt.Rows.Count < 99)
                {
                    break;
                }

                startRow = rowCount + 1;
                rowCount = rowCount + 200;
            }
        }
        /// <summary>
        /// Gets each Record from the LIMS that meets the value filter and passes it to the processRecord method
        /// </summary>
        /// <param name="fieldName">Filter Field Name</param>
        /// <param name="value">Filter Value</param>
        /// <param name="processRecord">Method to process</param>
        public void GetEachQueriedRecord(string fieldName, string value, Action<dynamic> processRecord)
        {
            var processLogger = new Logger($"{ SMEntityName }.GetEachRecord-{ Guid.NewGuid().ToString() }", true);

            int startRow = 1;
            int rowCount = 200;
            string currentRec = string.Empty;

            // The column is bracketed and single quotes are doubled so the value stays one string
            // literal. A null value becomes ''.
            var sql = $@"Select * From {SMEntityName} WITH (NOLOCK) Where {QuoteIdentifier(fieldName)} = '{value?.Replace("'", "''")}'";

            while (true)
            {
                var dt = DataAccess.GetPageDataTable(sql, null, startRow, rowCount, "COMPONENT_NAME");

                foreach (DataRow dataRow in dt.Rows)
                {
                    //first get the record key
                    try
                    {
                        // This method logs rows by COMPONENT_NAME, while GetEachRecord logs them
                        // by IDENTITY.
                        currentRec = dataRow["COMPONENT_NAME"].DbNullToNull()?.ToString();

                        var aldanixModel = ConvertToALDANIX(dataRow);

                        if (aldanixModel != null)
                        {
                            processRecord.Invoke(aldanixModel);
                        }
                    }
                    catch (Exception ex)
                    {
                        processLogger.LogError($"ERROR With {currentRec} ----- {ex.ToString()}");
                    }
                }

                if (dt.Rows.Count < 99)
                {
                    break;
                }

                startRow = rowCount + 1;
                rowCount = rowCount + 200;
            }
        }
        /// <summary>
        /// Gets a specified record(s) from the LIMS
        /// </summary>
        /// <param name="fieldName">Filter Field Name</param>
        /// <param name="value">Filter Value</param>
        /// <returns>DataTable</returns>
        public DataTable GetRecords(string fieldName, string value)
        {
            // Only the column is trimmed, so a value with leading or trailing spaces never
            // matches.
            return DataAccess.GetDataTable($@"Select * From {SMEntityName} With (NOLOCK) Where RTRIM(LTRIM({QuoteIdentifier(fieldName)})) = '{value?.Replace("'", "''")}'", null, false);
        }

        /// <summary>
        /// Wraps a column name in brackets so it is read as a single identifier
        /// </summary>
        /// <param name="name">Column Name</param>
        /// <returns>Bracketed column name</returns>
        private static string QuoteIdentifier(string name)
        {
            // Example: a]b becomes [a]]b], and null becomes [].
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Converts the ALDANIX model to an SampleManager model by field
        /// </summary>
        /// <param name="item">ALDANIX</param>
        /// <returns>SampleManager Dictionary</returns>
        private Dictionary<string, object> ConvertToSampleManager(TestResultInfo item)
        {
            // Always returns an empty dictionary; the item is not read.
            return new Dictionary<string, object>();
        }
        /// <summary>
        /// Converts the SampleManager Model to the ALDANIX Model Object
        /// </summary>
        /// <param name="row">SM Record</param>
        /// <returns>ALDANIX Model item</returns>
        public static SampleInfo ConvertToALDANIX(DataRow row)
        {
            //Make sure we should move it - No R, Not a sample to move
            if (!Convert.ToString(row["REP_CONTROL"].DbNullToNull()).ToUpper().Contains("R"))
            {
                return null;
            }

            var componentName = Convert.ToString(row["_NAME"].DbNullToNull());
            var sampleNumeric = Convert.ToString(row["ID_NUMERIC"].DbNullToNull());


            // The central Sample is looked up by ID_NUMERIC under Globals.KeyName.
            var sample = Globals.Core.GetEntityItemByLimsKey("Sample", Globals.KeyName, sampleNumeric);

            // Null when the central system has no such sample; both record loops then skip the row
            // without calling processRecord.
            if (sample == null)
            {
                return null;
            }

            return sample.ToObject<SampleInfo>();
        }
    }
}
