/*
 * Reads rows of the LOCATION table keyed by IDENTITY and turns each into a LocationInfo for the
 * core. Each row is merged onto the stored location with the same LIMS key when one exists.
 * GetALDANIXModel serves journal entries, while two paged scans feed each converted row to a
 * callback, logging and skipping any row that throws. AddNewItem and UpdateItem accept data from
 * the core, ignore it and report success.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Entity.Environmental;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using Newtonsoft.Json.Linq;


namespace ALDANIX.ZalnoDex.Entities
{
    public class Location : IEntity
    {
        private AppSettings Settings => Globals.Settings;
        private ICoreConnection Core => Globals.Core;
        private SyncSettings SyncSettings => Globals.SyncSettings;
        /// <summary>
        /// Source table name, used in every query here and in the logger names.
        /// </summary>
        private string SMEntityName => "LOCATION";

        public MessageResponse AddNewItem(string itemJson)
        {
            return new MessageResponse() { Result = true };
        }

        public MessageResponse UpdateItem(string origRec, string itemJson)
        {
            return new MessageResponse() { Result = true };
        }

        /// <summary>
        /// Uses only the first row whose trimmed IDENTITY equals the journal key, and returns null
        /// when there is none.
        /// </summary>
        public object GetALDANIXModel(SyncIndex journal)
        {
            var key = journal.GetKey(Globals.KeyName);
            DataTable dt = GetRecords("IDENTITY", key); // Get SM record
            if (dt.Rows.Count > 0)
                return ConvertToALDANIX(dt.Rows[0]);
            return null;
        }

        /// <summary>
        /// Pages newest first in windows of 200 rows (1–200, then 201–400) and stops on the first
        /// window with fewer than 99 rows. An error in one row is logged with that row's IDENTITY
        /// and the scan continues.
        /// </summary>
        public void GetEachRecord(Action<object> processRecord)
        {

            Logger l = new Logger(string.Format("{0}.GetEachRecord-{1}", this.SMEntityName, Guid.NewGuid().ToString()), true);

            int startIndex = 1;
            int endIndex = 200;
            // Declared outside the try so the catch can report which row failed.
            string currentSampleID = string.Empty;
            string sql = string.Format("Select * From {0} WITH (NOLOCK)", SMEntityName);

            while (true)
            {
                DataTable table = DataAccess.GetPageDataTable(sql, null, startIndex, endIndex, "DATE_CREATED DESC");
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        currentSampleID = row["IDENTITY"].DbNullToNull()?.ToString();
                        var jobLocation = ConvertToALDANIX(row);

                        if (jobLocation != null)
                        {
                            processRecord(jobLocation);
                        }
                    }
                    catch (Exception ex)
                    {
                        l.LogError(string.Format("ERROR With {0} ----- {1}", currentSampleID, ex.ToString()));
                    }

                }

                if (table.Rows.Count < 99)
                    break;

                startIndex = endIndex + 1;
                endIndex = endIndex + 200;
            }


        }

        /// <summary>
        /// Matches the column exactly, without trimming. The column name is bracket-quoted and
        /// single quotes in the value are doubled. Unlike GetEachRecord, the windows are ordered by
        /// IDENTITY.
        /// </summary>
        public void GetEachQueriedRecord(string fieldName, string value, Action<object> processRecord)
        {
            Logger l = new Logger(string.Format("{0}.GetEachRecord-{1}", this.SMEntityName, Guid.NewGuid().ToString()), true);

            int startIndex = 1;
            int endIndex = 200;
            string currentSampleID = string.Empty;
            string sql = string.Format("Select * From {0} WITH (NOLOCK) Where {1} = '{2}'", SMEntityName, QuoteIdentifier(fieldName), value?.Replace("'", "''"));

            while (true)
            {
                DataTable table = DataAccess.GetPageDataTable(sql, null, startIndex, endIndex, "IDENTITY"); // Get SM rows in chunks of 200
                foreach (DataRow row in table.Rows)
                {
                    try
                    {
                        currentSampleID = row["IDENTITY"].DbNullToNull()?.ToString(); // Store ID to help us identify any erroring record
                        var jobLocation = ConvertToALDANIX(row);

                        if (jobLocation != null)
                        {
                            processRecord(jobLocation);
                        }
                    }
                    catch (Exception ex)
                    {
                        l.LogError(string.Format("ERROR With {0} ----- {1}", currentSampleID, ex.ToString()));
                    }

                }

                if (table.Rows.Count < 99)
                    break;

                startIndex = endIndex + 1;
                endIndex = endIndex + 200;
            }
        }

        /// <summary>
        /// Compares the column after trimming spaces on both sides, so padded IDENTITY values still
        /// match; a null value formats as ''.
        /// </summary>
        public DataTable GetRecords(string fieldName, string value)
        {
            return DataAccess.GetDataTable(string.Format("Select * From {0} With (NOLOCK) Where  RTRIM(LTRIM({1})) = '{2}'", SMEntityName, QuoteIdentifier(fieldName), value?.Replace("'", "''")));
        }

        /// <summary>
        /// Bracket-quotes a column name, doubling any ] inside it, so a]b becomes [a]]b].
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name?.Replace("]", "]]") + "]";
        }

        private Dictionary<string, object> ConvertToSampleManager(LocationInfo item)
        {
            var tableData = new Dictionary<string, object>();

            return tableData;
        }

        /// <summary>
        /// Starts from the stored location with the same LIMS key, so its Key and any field not set
        /// below survive. It then copies description, icon, coordinates and name from the row, and
        /// it never returns null.
        /// </summary>
        private LocationInfo ConvertToALDANIX(DataRow row)
        {
            LocationInfo jobLocation = new LocationInfo();
            // This Stamp survives only for a new location. When a stored one is found, that object
            // replaces this one and keeps its own Stamp.
            jobLocation.Stamp = DateTime.Now; //No date time field to reference

            var key = Convert.ToString(row["IDENTITY"].DbNullToNull());
            var jobLocationJSONObject = Core.GetEntityItemByLimsKey("Location", Globals.KeyName, key);
            
            if (jobLocationJSONObject != null)
            {
                jobLocation = jobLocationJSONObject.ToObject<LocationInfo>();
            }

            jobLocation.UpsertKey(Globals.KeyName, key);
            jobLocation.Description = Convert.ToString(row["DESCRIPTION"].DbNullToNull());
            jobLocation.Icon = Convert.ToString(row["ICON"].DbNullToNull());
            jobLocation.Latitude = Convert.ToDouble(row["LATITUDE"].DbNullToNull());
            jobLocation.Longitude = Convert.ToDouble(row["LONGITUDE"].DbNullToNull());
            jobLocation.Name = Convert.ToString(row["NAME"].DbNullToNull());

            return jobLocation;
        }

    }
}
