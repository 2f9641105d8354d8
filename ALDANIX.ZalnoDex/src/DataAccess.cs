/*
 * Runs SQL against the database in Settings.DbConnectionString, mostly on the ALDANIX_SYNC_V2
 * queue. Pending rows are read 100 at a time, oldest first; they are then marked Synced/Done by
 * ID, by repo and key, or by customer, and later deleted by CleanSyncTable. GetDataTable and
 * SQLExecute each open a new connection per call and bind parameters under lower-cased names.
 * GetDataTable wraps any failure in a plain Exception, while SQLExecute retries only timeouts and
 * lets SqlException out, which the outer retry loops of the status methods depend on.
 */
using ALDANIX.Business;
using ALDANIX.Business.Responses;
using ALDANIX.ZalnoDex.Entities;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;

namespace ALDANIX.ZalnoDex
{ 
    // Wrapper for LIMS data connectivity, and all database connectivity. 
    static class DataAccess
    {
        /// <summary>
        /// Read from Globals.Settings on each access, so a changed connection string takes effect
        /// on the next query.
        /// </summary>
        static AppSettings Settings { get { return Globals.Settings; } }

        #region ------------------------------ LIMS-related

        /// <summary>
        /// Any failure while reading one row of the queue gives Result false. The message quotes
        /// LimsServiceLocation, while the probe itself runs over DbConnectionString.
        /// </summary>
        public static MessageResponse IsOnline()
        {
            var result = new MessageResponse();
            try
            {
                GetDataTable("Select Top 1 * from ALDANIX_SYNC_V2 With (NoLock)", null, false);
                result.Result = true;
            }
            catch (Exception ex)
            {
                result.Result = false;
                result.Message = string.Format("LIMS System ({0}) gave an error: {1}", Globals.Settings.LimsServiceLocation, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Wraps SQLExecute, which already retries, in the same retry loop again. A lasting timeout
        /// gives up to five calls of five attempts each, so 25 executions and 30 five-second sleeps
        /// happen before the SqlException escapes. Other exception types pass straight through.
        /// </summary>
        public static void ChangeSyncRecordStatus(string syncTableUniqueId, string status)
        {
            int count = 0;
            while (true)
            {
                try
                {
                    SQLExecute("Update ALDANIX_SYNC_V2 Set STATUS = @status Where ID = @id", new Dictionary<string, object> { { "@status", status }, { "@id", syncTableUniqueId } });
                }
                catch (SqlException sex2)
                {
                    // If is not a timeout error 
                    if (!sex2.Message.Contains("Execution Timeout Expired."))
                    {
                        // Raising count to 5 makes the next increment reach 6, so a non-timeout
                        // error skips the retry. It still sleeps 5 seconds here, on top of the 5
                        // seconds already slept inside SQLExecute.
                        count = 5;
                    }
                    count++;
                    // The sleep comes before the limit test, so even the final failure waits. With
                    // steady timeouts, count runs 1 to 4 with a retry each time, and the fifth
                    // failure throws.
                    Thread.Sleep(5000);
                    if (count > 4) { throw sex2; }
                    continue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                break;
            }
        }

        /// <summary>
        /// Sets one row to Synced/Done by ID, which drops it from GetSyncRecords and makes it
        /// eligible for CleanSyncTable.
        /// </summary>
        public static void ArchiveSyncRecord(string syncTableUniqueId)
        {
            int count = 0;
            while (true)
            {
                try
                {
                    SQLExecute("Update ALDANIX_SYNC_V2 Set STATUS = 'Synced', INDEXER = 'Done' Where ID = @id", new Dictionary<string, object> { { "@id", syncTableUniqueId } });
                }
                catch (SqlException sex2)
                {
                    // If is not a timeout error 
                    if (!sex2.Message.Contains("Execution Timeout Expired."))
                    {
                        count = 5;
                    }
                    count++;
                    Thread.Sleep(5000);
                    if (count > 4) { throw sex2; }
                    continue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                break;
            }
        }

        /// <summary>
        /// Marks every queue row of the customer in one statement, pending or not; having no
        /// matching rows is not an error.
        /// </summary>
        internal static void ArchiveCustomerSyncRecords(string customerId)
        {
            int count = 0;
            while (true)
            {
                try
                {
                    SQLExecute("Update ALDANIX_SYNC_V2 Set STATUS = 'Synced', INDEXER = 'Done' Where CUSTOMER_ID = @customerid", new Dictionary<string, object> { { "@customerid", customerId } });
                }
                catch (SqlException sex2)
                {
                    // If is not a timeout error 
                    if (!sex2.Message.Contains("Execution Timeout Expired."))
                    {
                        count = 5;
                    }
                    count++;
                    Thread.Sleep(5000);
                    if (count > 4) { throw sex2; }
                    continue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                break;
            }
        }


        /// <summary>
        /// Puts a given sync table record into synced state and thus never syncs it again.
        /// </summary>
        /// <param name="repoName"></param>
        /// <param name="key"></param>
        internal static void ArchiveSyncRecord(string repoName, string key)
        {
            int count = 0;
            while (true)
            {
                try
                {
                    // Only the stored KEY is trimmed before comparing, so the key argument must
                    // already be trimmed: " 42" matches no row.
                    SQLExecute("Update ALDANIX_SYNC_V2 Set STATUS = 'Synced', INDEXER = 'Done' Where REPO = @repo And RTRIM(LTRIM([KEY])) = @key", new Dictionary<string, object> { { "@repo", repoName }, { "@key", key } });
                }
                catch (SqlException sex2)
                {
                    // If is not a timeout error 
                    if (!sex2.Message.Contains("Execution Timeout Expired."))
                    {
                        count = 5;
                    }
                    count++;
                    Thread.Sleep(5000);
                    if (count > 4) { throw sex2; }
                    continue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                break;
            }
        }

        /// <summary>
        /// Deletes every Synced row at once, so GetSyncRecordRow returns null for an archived ID
        /// after this runs.
        /// </summary>
        public static void CleanSyncTable()
        {
            int count = 0;
            while (true)
            {
                try
                {
                    SQLExecute("Delete From ALDANIX_SYNC_V2 Where STATUS = 'Synced'", null);
                }
                catch (SqlException sex2)
                {
                    // If is not a timeout error 
                    if (!sex2.Message.Contains("Execution Timeout Expired."))
                    {
                        count = 5;
                    }
                    count++;
                    Thread.Sleep(5000);
                    if (count > 4) { throw sex2; }
                    continue;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                break;
            }
        }



        /// <summary>
        /// Returns null when the ID has no row, and otherwise the first row; NOLOCK allows it to
        /// read uncommitted changes.
        /// </summary>
        public static DataRow GetSyncRecordRow(string syncTableUniqueId)
        {
            var dx = GetDataTable("Select * From ALDANIX_SYNC_V2 With (NoLock) Where ID = @id", new Dictionary<string, object> { { "@id", syncTableUniqueId } }, false);
            if (dx.Rows.Count < 1)
            {
                return null;
            }
            return dx.Rows[0];
        }



        /// <summary>
        /// Returns a batched set of up to 100 ALDANIX_SYNC_V2 Sync Records 
        /// that are due to be synced.
        /// </summary>
        /// <returns></returns>
        public static DataTable GetSyncRecords(bool includeTestOrder)
        {
            // Rows come oldest STAMP first. Since Synced rows are excluded, repeated calls move
            // past a batch only once its rows get archived; otherwise the same 100 rows come back.
            return GetDataTable(string.Format("Select top 100 * From ALDANIX_SYNC_V2 WITH (NOLOCK) Where STATUS <> 'Synced' Order By STAMP asc"), null, false);
        }


        /// <summary>
        /// Searches the assembly that called this method, not this one. It starts from
        /// "&lt;assembly name&gt;.&lt;textID&gt;" and replaces that with the first manifest name
        /// containing "." + textID, so "Sync.sql" also matches "Old.Sync.sql" if that is listed
        /// first. A missing resource gives a null stream, the StreamReader throws, and the error is
        /// rewrapped with textID.
        /// </summary>
        public static string GetResourceText(string textID)
        {
            try
            {

                var asm = System.Reflection.Assembly.GetCallingAssembly();
                var asmname = (asm.FullName.Split(',')[0]);
                var Names = asm.GetManifestResourceNames();
                string resFilename = string.Format("{0}.{1}", asmname, textID);

                foreach (var name in Names)
                {
                    if (name.Contains("." + textID))
                    {
                        resFilename = name;
                        break;
                    }
                }
                System.IO.StreamReader sr = new System.IO.StreamReader(asm.GetManifestResourceStream(resFilename));
                string proc = sr.ReadToEnd();
                sr.Close();
                return proc;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error Occured in <{0}.{1}>  - trying to locate the resource ({2})  :::{3}", "App.Service", "GetSQLText", textID, ex.ToString()));
            }
        }

        /// <summary>
        /// Renames a LOCATION_ID column to Worksite and rewrites STATUS values in place,
        /// case-insensitively: "a" and "c" become Completed, "v" becomes In Process, "u" becomes In
        /// Transit, and anything else is kept.
        /// </summary>
        static void UpdateFieldNames(DataTable dt)
        {
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ColumnName.ToUpper() == "LOCATION_ID")
                {
                    dc.ColumnName = "Worksite";
                }

                if (dc.ColumnName.ToUpper() == "STATUS")
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        switch (dr["STATUS"].ToString().ToLower())
                        {
                            case "a":
                                dr["STATUS"] = "Completed";
                                break;
                            case "c":
                                dr["STATUS"] = "Completed";
                                break;
                            case "v":
                                dr["STATUS"] = "In Process";
                                break;
                            case "u":
                                dr["STATUS"] = "In Transit";
                                break;
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Case-sensitive, unlike the Common converters: "f" and null both fall through to Other.
        /// </summary>
        public static string GetStatusCode(string code)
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
        /// Returns the text unchanged; every SQLExecute statement passes through it.
        /// </summary>
        static string FormatSQLText(string sqlText)
        {
            return sqlText;
        }

        /// <summary>
        /// Executes an sql script against the LIMS' Database
        /// </summary>
        /// <param name="sqlStatement"> SQL script, you can parameratrize the params of the sql script via @ i.e "Select Top 1 * from Sample Where Sample_ID = @sample_ID" </param>
        /// <param name="params"> The values to replace the defined parameters </param>
        /// <param name="checkParamsIfExistsinSQL"> if true then will check if the params passed to this method exist as a parameter in the given sql </param>
        /// <returns></returns>
        static internal System.Data.DataTable GetDataTable(string sqlStatement, Dictionary<string, object> @params = null, bool checkParamsIfExistsinSQL = false)
        {
            try
            {
                // With checking on, parameters whose name is not a case-insensitive substring of
                // the SQL are dropped. @params must then be non-null, and "@id" survives whenever
                // "@id_2" appears.
                if (checkParamsIfExistsinSQL)
                {
                    var newParams = new Dictionary<string, object>();
                    foreach (var kv in @params)
                    {
                        if (sqlStatement.ToLower().Contains(kv.Key.ToLower()))
                        {
                            newParams.Add(kv.Key, kv.Value);
                        }
                    }
                    @params = newParams;
                }

                var retDT = new DataTable();
                using (SqlConnection cn = new SqlConnection(Settings.DbConnectionString))
                {
                    cn.Open();
                    using (SqlCommand cmd = new SqlCommand(sqlStatement, cn))
                    {

                        if (@params != null)
                        {
                            foreach (var param in @params)
                            {

                                // Lower-cased the same way SQLExecute binds names.
                                var key = param.Key.ToLower();


                                cmd.Parameters.AddWithValue(key, ALDANIX.ZalnoDex.Extensions.NullToDbNull(param.Value));

                            }
                        }

                        using (SqlDataAdapter adpt = new SqlDataAdapter(cmd))
                        {
                            adpt.Fill(retDT);
                        }
                    }
                }
                // Every result is named ReturnTable, whatever the query.
                retDT.TableName = "ReturnTable";
                return retDT;
            }
            catch (Exception ex)
            {
                // A SqlException arrives here as a plain Exception carrying the full original
                // text, so retry loops keyed on SqlException cannot use GetDataTable.
                throw new Exception(string.Format("Error from LIMS: (DataAccess.GetDataTable) - {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Upper-cases the whole SQL and removes every SELECT in it, literals and nested selects
        /// included. It then numbers rows by orderByField and keeps rownum from startRec to endRec,
        /// 1-based and inclusive. Example: "select id, name from t" with records 11 to 20 runs
        /// SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY id) as rownum,  ID, NAME FROM T) as
        /// tmp WHERE rownum &gt;= 11 AND rownum &lt;= 20.
        /// </summary>
        static public System.Data.DataTable GetPageDataTable(string sql, Dictionary<string, object> @params, long startRec, long endRec, string orderByField)
        {
            sql = sql.ToUpper().Replace("SELECT", "");

            var dt = GetDataTable(string.Format("SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY {0}) as rownum, {1}) as tmp WHERE rownum >= {2} AND rownum <= {3}", orderByField, sql.Replace("SELECT ", ""), startRec, endRec), @params);

            // Drops the numbering column so callers get only their own columns.
            dt.Columns.Remove("rownum");
            return dt;
        }



        /// <summary>
        /// Returns the first column of the first row. No row and any error both give null, while a
        /// SQL NULL comes back as DBNull.Value.
        /// </summary>
        static internal object GetSingleValue(string sqlStatement, Dictionary<string, object> parameters = null)
        {
            try
            {
                var dt = GetDataTable(sqlStatement, parameters);

                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt.Rows[0][0];
                }

                return null;
            }
            catch (Exception)
            {

                return null;
            }
        }

        static internal void SQLExecute(string sqlStatement, Dictionary<string, object> @params)
        {
            if (@params == null) { @params = new Dictionary<string, object>(); }
            sqlStatement = FormatSQLText(sqlStatement);

            using (SqlConnection cn = new SqlConnection(Settings.DbConnectionString))
            {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand(sqlStatement, cn))
                {
                    foreach (var param in @params)
                    {
                        var key = param.Key.ToLower();
                        var aspectName = string.Empty;
                        // A key starting with "bytes]", in any case since it is lower-cased first,
                        // loses the prefix and has its value Base64-decoded into a byte array, so
                        // "bytes]@data" binds @data. Null values become DBNull before decoding is
                        // tried.
                        if (key.StartsWith("bytes]"))
                        {
                            aspectName = "bytes";
                            key = key.Substring("bytes]".Length);
                        }
                        if (param.Value == null)
                        {
                            cmd.Parameters.AddWithValue(key, DBNull.Value);
                        }
                        else
                        {
                            object val = null;
                            switch (aspectName.ToLower())
                            {

                                case "bytes":
                                    val = Convert.FromBase64String(param.Value.ToString());
                                    break;
                                default:
                                    val = param.Value;
                                    break;
                            }
                            cmd.Parameters.AddWithValue(key, val);
                        }
                    }
                    int count = 0;
                    while (true)
                    {
                        try
                        {
                            // Runs the statement and ignores any result; each retry re-executes
                            // this same command with its bound parameters.
                            cmd.ExecuteScalar();
                            return;
                        }
                        catch (SqlException sex2)
                        {
                            // If is not a timeout error 
                            if (!sex2.Message.Contains("Execution Timeout Expired."))
                            {
                                // A non-timeout error still sleeps 5 seconds before it is thrown,
                                // while timeouts allow five attempts.
                                count = 5;
                            }
                            count++;
                            Thread.Sleep(5000);
                            if (count > 4) { throw sex2; }
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
