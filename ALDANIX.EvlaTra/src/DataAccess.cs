/*
 * Carries every LIMS read and write the connector makes, choosing one of two routes by
 * ReadConnectionString. If it starts with "http", SQL is rewritten and sent through a
 * GenericServices web session; otherwise it runs directly against SQL Server with SqlClient.
 * GetDataTable and SQLExecute pick the route. The Service* methods turn named parameters into
 * positional "?" markers, shorten long bracketed column names, call a LIMS script and turn the
 * returned XML back into a DataTable. Order and entity writes go through LimsWrite at the write
 * service location. The two cookie containers are session state shared by all calls, and
 * ResetLogins clears them after failures so the next session starts a new container.
 */
using ALDANIX.Business.Encryption;
using ALDANIX.Business.Responses;
using ALDANIX.EvlaTra.Precision;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;

namespace ALDANIX.EvlaTra
{
    internal static class DataAccess
    {
        /// <summary>
        /// Each jar holds the cookies of one endpoint; null means a new container is made on the
        /// next session request.
        /// </summary>
        private static CookieContainer ReadCookieJar;
        private static CookieContainer WriteCookieJar;

        /// <summary>
        /// Reads the lazily loaded settings shared through Globals.
        /// </summary>
        private static AppSettings Settings { get { return Globals.Settings; } }

        /// <summary>
        /// Tests both directions: a one-row read from RASCLIENTS and a run of the LWPV8_IsOnline
        /// script through the write session. An exception from either is returned as a failed
        /// response carrying the full exception text, not thrown.
        /// </summary>
        internal static MessageResponse IsOnline()
        {
            try
            {
                GetDataTable("Select Top 1 Origrec From RASCLIENTS");

                // do a write for testing connection
                LimsWrite("iConnectV8.LWPV8_IsOnline", null);

                return new MessageResponse { Result = true };
            }
            catch (Exception ex)
            {
                
                return new MessageResponse { Result = false, Message = ex.ToString() };
            }

            
        }

        /// <summary>
        /// Returns at most 500 Pending rows per call, oldest ORIGREC first. With includeTestOrder
        /// false, CENTRALRECEIVING and RES_ATTACHMENTS rows are left out; with true, all pending
        /// tables are read.
        /// </summary>
        internal static DataTable GetSyncRecords(bool includeTestOrder)
        {
            var sql = "Select Top 500 * From ALDANIX_SYNC ";

            if (includeTestOrder)
            {
                sql += "Where STATUS = 'Pending' Order By ORIGREC ASC";
            }
            else
            {
                sql += "Where TABLE_NAME <> 'CENTRALRECEIVING' and TABLE_NAME <> 'RES_ATTACHMENTS' and STATUS = 'Pending' Order By ORIGREC ASC";
            }

            return GetDataTable(sql);
        }

        /// <summary>
        /// Sends the packed name and value arrays to the sample submission script. The result must
        /// be an object array whose first item converts to the success flag and whose second gives
        /// the message; any other shape throws.
        /// </summary>
        internal static MessageResponse SubmitNewOrder(Dictionary<string, object> info)
        {
            var data = ConvertToSLParameters(info);
            var result = LimsWrite("iConnectV8.LWPV8_SubmitSample", data);
            var response = new MessageResponse
            {
                Result = Convert.ToBoolean(((object[])result)[0]),
                Message = ((object[])result)[1].ToString()
            };
            return response;
        }

        /// <summary>
        /// Works like SubmitNewOrder, but the script arguments are the table name, then the names
        /// array, then the values array.
        /// </summary>
        internal static MessageResponse NewEntityItem(string tableName, Dictionary<string, object> info)
        {
            var listParams = new List<object>();
            listParams.Add(tableName);
            listParams.AddRange(ConvertToSLParameters(info));

            var result = LimsWrite("iConnectV8.LWPV8_AddNewEntity", listParams.ToArray());

            var response = new MessageResponse
            {
                Result = Convert.ToBoolean(((object[])result)[0]),
                Message = ((object[])result)[1].ToString()
            };
            return response;
        }


        /// <summary>
        /// Filled anew by each call to GetListOfTables.
        /// </summary>
        static List<string> TableListing = new List<string>();

        /// <summary>
        /// Lists every table and view visible through information_schema, sorted by name. It
        /// returns the shared TableListing list itself, so a list held by a caller changes on the
        /// next call.
        /// </summary>
        internal static List<string> GetListOfTables()
        {
            var dt = GetDataTable("SELECT [TABLE_CATALOG], [TABLE_SCHEMA], [TABLE_NAME], [TABLE_TYPE] FROM information_schema.tables ORDER BY TABLE_NAME", null);

            TableListing.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                TableListing.Add(Convert.ToString(dr["Table_Name"]));
            }

            return TableListing;


        }

        /// <summary>
        /// Both status and key are sent as parameters rather than spliced into the SQL text.
        /// </summary>
        internal static void ChangeSyncRecordStatus(string syncOrigrec, string status)
        {
            SQLExecute("Update ALDANIX_SYNC Set STATUS = @status Where ORIGREC = @origrec",
                new Dictionary<string, object> { { "@status", status }, { "@origrec", syncOrigrec } });
        }

        /// <summary>
        /// Removes rows marked SYNCED or PULLED; Pending and UNKNOWN rows stay.
        /// </summary>
        internal static void CleanSyncTable()
        {
            SQLExecute("Delete From ALDANIX_SYNC Where STATUS = 'SYNCED'", null);
            SQLExecute("Delete From ALDANIX_SYNC Where STATUS = 'PULLED'", null);
        }

        
        /// <summary>
        /// Uses the same packing rule as Common.ConvertToSLObject: null or blank values are dropped
        /// and each kept key gets an upper-case first letter, giving [names[], values[]].
        /// </summary>
        static object[] ConvertToSLParameters(Dictionary<string, object> item)
        {
            var fields = new List<string>();
            var values = new List<object>();

            foreach (var pair in item)
            {
                if (pair.Value != null &&
                    !string.IsNullOrEmpty(pair.Value.ToStringFromObject()))
                {
                    var proptyName = string.Format("{0}{1}", pair.Key.First().ToString().ToUpper(), pair.Key.Substring(1));

                    fields.Add(proptyName);
                    values.Add(pair.Value);
                }
            }

            return new object[] { fields.ToArray(), values.ToArray() };
        }

        /// <summary>
        /// Returns the text as given; SQLExecute passes each statement through it before running
        /// it.
        /// </summary>
        static string FormatSQLText(string sqlText)
        {
            return sqlText;
        }

        /// <summary>
        /// Searches the calling assembly, that is, the assembly of the method that called this one.
        /// It starts with "AssemblyName.textID" as the default path, then takes the first manifest
        /// resource whose name contains "." + textID. If no resource exists, the stream is null,
        /// StreamReader throws, and the error is rethrown wrapped with the resource id.
        /// </summary>
        public static string GetResourceText(string textID)
        {
            try
            {
                var thisAssembly = Assembly.GetCallingAssembly();
                var assemblyName = thisAssembly.FullName.Split(new char[] { ',' })[0];
                var resourceList = thisAssembly.GetManifestResourceNames();
                var path = string.Format("{0}.{1}", assemblyName, textID);

                foreach (var resourceID in resourceList)
                {
                    if (resourceID.Contains("." + textID))
                    {
                        path = resourceID;
                        break;
                    }
                }

                using (var stream = new StreamReader(thisAssembly.GetManifestResourceStream(path)))
                {
                    var txt = stream.ReadToEnd();
                    stream.Close();
                    return txt;
                }

            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error Occured in <{0}.GetSQLText>  - trying to locate the resource ({2})  :::{1}", "App.Service", ex.ToString(), textID));
            }

        }


        /// <summary>
        /// Finds bracketed tokens containing "___" and replaces them in sql with field0, field1 and
        /// so on, in match order. The returned map goes from the lower-cased short name back to the
        /// bracket content, so "SELECT [PATIENT___NAME] FROM T" becomes "SELECT field0 FROM T" with
        /// field0 mapping to PATIENT___NAME. Brackets without "___" are left as they are. Because
        /// Replace swaps every occurrence, a repeated token keeps its first short name.
        /// </summary>
        private static Dictionary<string, string> GetAlias(ref string sql)
        {
            var rgx = new Regex(@"(\[\S*?\])");
            var matches = rgx.Matches(sql);
            var aliases = new Dictionary<string, string>();
            var selectCounter = 0;

            foreach (Match m in matches)
            {
                if (m.Success && m.Value.Contains("___"))
                {
                    var enc = m.Value.Replace("[", "").Replace("]", "");
                    var dec = string.Format("{0}{1}", "field", selectCounter++);

                    if (!aliases.ContainsValue(enc.ToLower()))
                    {
                        aliases.Add(dec.ToLower(), enc);
                    }

                    sql = sql.Replace(m.Value, dec);
                }
            }

            return aliases;
        }


        /// <summary>
        /// Loads the XML into a DataSet with DTD processing ignored and no external resolver.
        /// ReadXml infers the tables from the XML when it carries no schema.
        /// </summary>
        private static DataSet ConvertXMLToDataSet(string xmlData)
        {
            var stream = xmlData;
            StringReader theReader = null;
            XmlTextReader txtReader = null;
            var theDataSet = new DataSet();

            using (theReader = new StringReader(stream))
            {
                txtReader = new XmlTextReader(theReader);
                txtReader.DtdProcessing = DtdProcessing.Ignore;
                txtReader.XmlResolver = null;
                theDataSet.ReadXml(txtReader);
            }

            return theDataSet;
        }

       

        internal static DataTable GetDataTable(string sqlStatement)
        {
            return GetDataTable(sqlStatement, null);
        }



        /// <summary>
        /// The direct SQL route opens a new connection per call and fills one table named
        /// ReturnTable.
        /// </summary>
        internal static DataTable GetDataTable(string sqlStatement, Dictionary<string, object> @params, bool checkParamsIfExistsinSQL = false)
        
        {
            // A read target that starts with "http", in any case, sends the query through the LIMS
            // service instead of SQL Server.
            if (Settings.ReadConnectionString.ToLower().StartsWith("http"))
            {
                return ServiceGetDataTable(sqlStatement, @params, checkParamsIfExistsinSQL);
            }




            try
            {
                // When asked, keeps only parameters whose name appears, ignoring case, somewhere
                // in the SQL text, so extra entries in a shared dictionary are not sent. This
                // branch needs a non-null dictionary.
                if (checkParamsIfExistsinSQL)
                {
                    var newParams = new Dictionary<string, object>();

                    foreach (var param in @params)
                    {
                        if (sqlStatement.ToLower().Contains(param.Key.ToLower()))
                        {
                            newParams.Add(param.Key, param.Value);
                        }
                    }

                    @params = newParams;
                }

                var response = new DataTable();

                using (var conn = new SqlConnection(Settings.ReadConnectionString))
                {
                    conn.Open();

                    using (var cmd = new SqlCommand(sqlStatement, conn))
                    {
                        if (@params != null)
                        {
                            foreach (var param in @params)
                            {
                                // Names are lower-cased, and a null value becomes DBNull.Value so
                                // AddWithValue sends SQL NULL.
                                var paramName = param.Key.ToLower();

                                   cmd.Parameters.AddWithValue(paramName, param.Value.NullToDbNull());
                            }
                        }

                        using (var adapter = new SqlDataAdapter(cmd))
                        {
                            adapter.Fill(response);
                        }
                    }
                }
                

                response.TableName = "ReturnTable";
                
                return response;
            }
            catch (Exception ex)
            {
                // Any failure drops both cookie jars and rethrows a new exception whose message
                // holds the original exception text.
                ResetLogins();  
                throw new Exception($"Error from LIMS: (DataAccess.GetDataTable) - {ex}");
            }
        }

        private static void ResetLogins()
        {
            ReadCookieJar = null;
            WriteCookieJar = null;

        }

        /// <summary>
        /// Strips the first "SELECT " (any case) from sql and wraps the rest in a ROW_NUMBER query
        /// ordered by ORIGREC descending, so the source must expose ORIGREC. For example, "select *
        /// from PATIENTS" with startRec 1 and endRec 50 returns rows numbered 1 to 50, the newest
        /// ORIGREC values; both bounds are inclusive. The helper rownum column is removed before
        /// returning.
        /// </summary>
        public static DataTable GetPageDataTable(string sql, Dictionary<string, object> @params, long startRec, long endRec)
        {
            var pagedSql = string.Format("SELECT * FROM (SELECT ROW_NUMBER() OVER (ORDER BY ORIGREC DESC) as rownum, {0}) as tmp WHERE rownum >= {1} AND rownum <= {2}", new Regex("SELECT ", RegexOptions.IgnoreCase).Replace(sql, "", 1), startRec, endRec);

            var response = GetDataTable(pagedSql, @params);
            response.Columns.Remove("rownum");
            return response;
        }

        /// <summary>
        /// Returns the first column of the first row, which can be DBNull. An empty result or any
        /// exception gives null.
        /// </summary>
        internal static object GetSingleValue(string sqlStatement, Dictionary<string, object> parameters)
        {
            try
            {
                var dt = GetDataTable(sqlStatement, parameters);
                if (dt != null && dt.Rows.Count > 0)
                {
                    return dt.Rows[0][0];
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static void SQLExecute(string sqlStatement, Dictionary<string, object> @params)
        {
            if (Settings.ReadConnectionString.ToLower().StartsWith("http"))
            {
                 ServiceSQLExecute(sqlStatement, @params);
                return;
            }


            if (@params == null)
            {
                @params = new Dictionary<string, object>(); 
            }

            sqlStatement = FormatSQLText(sqlStatement);

            using (var conn = new SqlConnection(Settings.ReadConnectionString))
            {
                conn.Open();
                
                using (var cmd = new SqlCommand(sqlStatement, conn))
                {
                    foreach (var param in @params)
                    {
                        var paramName = param.Key.ToLower();
                        var paramType = string.Empty;

                        if (paramName.StartsWith("bytes]"))
                        {
                            paramType = "bytes";
                            paramName = paramName.Substring("bytes]".Length);
                        }

                        if (param.Value == null)
                        {
                            cmd.Parameters.AddWithValue(paramName, DBNull.Value); 
                        }
                        else
                        {
                            object valueToUse = null;
                            switch (paramType.ToLower())
                            {
                                case "bytes":
                                    valueToUse = Convert.FromBase64String(param.Value.ToString());
                                    break;
                                default:
                                    valueToUse = param.Value;
                                    break;
                            }

                            cmd.Parameters.AddWithValue(paramName, valueToUse);
                        }
                    }

                    // The statement is run through ExecuteScalar and its result is discarded.
                    cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// runLogin is true on every path, so each call logs in with the configured user and the
        /// password decoded by TK5Cryptography, reusing the cookie container while one is kept.
        /// </summary>
        private static GenericServices GetReadSession()
        {
            var runLogin = true;
            if (ReadCookieJar == null)
            {
                ReadCookieJar = new CookieContainer();
                runLogin = true;
            }

            var gService = new GenericServices
            {
                Url = Settings.ReadConnectionString,
                CookieContainer = ReadCookieJar
            };

            if (runLogin)
            {
                var passValue = TK5Cryptography.DecodeString(Settings.LimsPass);
                gService.UserLogin(Settings.LimsUser, passValue);
            }

            return gService;
        }

        /// <summary>
        /// Mirrors GetReadSession against WriteServiceLocation, with its own cookie jar.
        /// </summary>
        private static GenericServices GetWriteSession()
        {
            var runLogin = true;
            if (WriteCookieJar == null)
            {
                WriteCookieJar = new CookieContainer();
                runLogin = true;
            }

            var gService = new GenericServices
            {
                Url = Settings.WriteServiceLocation,
                CookieContainer = WriteCookieJar
            };

            if (runLogin)
            {
                var passValue = TK5Cryptography.DecodeString(Settings.LimsPass);
                gService.UserLogin(Settings.LimsUser, passValue);
            }

            return gService;
        }

        /// <summary>
        /// Opens a write session and runs the named script with a five-minute timeout, passing the
        /// user and decoded password along with the arguments. It logs out in finally even when the
        /// script throws. Any failure, including login, clears both cookie jars and is rethrown
        /// unchanged.
        /// </summary>
        public static object LimsWrite(string script, object[] parametrs)
        {
            try
            {
                using (var svc = GetWriteSession())
                {
                    try
                    {
                        svc.Timeout = 300000; // 5 minutes 
                        var passValue = TK5Cryptography.DecodeString(Settings.LimsPass);
                        return svc.RunActionDirect(script, parametrs, Settings.LimsUser, passValue);
                    }
                    finally
                    {
                        svc.UserLogout();

                    }
                }
            }
            catch
            {
                ResetLogins();
                throw;
            }
           
        }

        /// <summary>
        /// The read counterpart of LimsWrite; ServiceGetDataTable and ServiceSQLExecute both go
        /// through it.
        /// </summary>
        public static object LimsRead(string script, object[] parametrs)
        {
            try
            {
                using (var svc = GetReadSession())
                {
                    try
                    {
                        svc.Timeout = 300000; // 5 minutes 
                        var passValue = TK5Cryptography.DecodeString(Settings.LimsPass);
                        return svc.RunActionDirect(script, parametrs, Settings.LimsUser, passValue);
                    }
                    finally
                    {
                        svc.UserLogout();
                    }
                }
            }
            catch (Exception)
            {
                ResetLogins();
                throw;
            }
        }


        // PRECISION SERVICE CALLS 
        #region Precision Platform Calls
        /// <summary>
        /// A ':' name prefix becomes '@'; quoted literals are left as they are.
        /// </summary>
        private static string ColonNamesToAt(string sql)
        {
            // The alternation matches a whole quoted literal before a bare colon, so "a = :id and
            // b = 'x:y'" becomes "a = @id and b = 'x:y'". Every colon outside quotes becomes "@",
            // not only those before names.
            return Regex.Replace(sql, "'[^']*'|:", m => m.Value == ":" ? "@" : m.Value);
        }

        private static DataTable ServiceGetDataTable(string sqlStatement, Dictionary<string, object> @params,
            bool checkParamsIfExistsinSQL = false)
        {
            var parrmList = new List<object>();

            var SQL = ColonNamesToAt(sqlStatement);

            if (@params == null)
            {
                @params = new Dictionary<string, object>();
            }

            foreach (var paramData in @params)
            {
                var newKey = paramData.Key;
                if (!newKey.StartsWith("@"))
                {
                    newKey = "@" + newKey;
                }

                if (SQL.Contains(newKey))
                {
                    // Wraps each known name as ?@name? so a split on "?@" yields the names in text
                    // order; a name is matched whole, not inside a longer one.
                    var tempKey = string.Format("?{0}?", newKey);
                    SQL = Regex.Replace(SQL, Regex.Escape(newKey) + @"\b", tempKey);
                }
            }

            // After the split, every piece but the first starts with one tagged name, which runs
            // up to its closing '?'.
            var sqlArray = SQL.Split(new[] {"?@"}, StringSplitOptions.None);

            for (var i = 1; i <= sqlArray.Length - 1; i++)
            {
                var tempData = sqlArray[i];
                var positionEnd = tempData.IndexOf('?');
                var paramService = tempData.Substring(0, positionEnd);

                // The name is looked up as stored in the dictionary, first without and then with
                // the "@" prefix.
                if (@params.ContainsKey(paramService))
                {
                    parrmList.Add(@params[paramService]);
                }
                else
                {
                    paramService = "@" + paramService;
                    if (@params.ContainsKey(paramService))
                    {
                        parrmList.Add(@params[paramService]);
                    }
                }
            }

            // Rewriting starts again from the original statement, because the tagged text served
            // only to order the values.
            SQL = ColonNamesToAt(sqlStatement);
            foreach (var paramData in @params)
            {
                var newKey = paramData.Key;
                if (!newKey.StartsWith("@"))
                {
                    newKey = "@" + newKey;
                }

                if (SQL.Contains(newKey))
                {
                    const string tempKey = "?";
                    SQL = Regex.Replace(SQL, Regex.Escape(newKey) + @"\b", tempKey);
                }
            }

            // Long bracketed names are shortened after the markers are placed; the map restores
            // the column names below.
            var aliases = GetAlias(ref SQL);

            var parameters = new List<object>();
            parameters.Add(SQL);
            parameters.Add(parrmList.ToArray());

            // The script receives the rewritten SQL and the positional values as a two-item array,
            // and its result is read as XML text.
            var result = LimsRead("iConnectV8.LWPV8_GetDataSet", parameters.ToArray()).ToString();

            // Only the first table of the returned DataSet is used.
            var dt = ConvertXMLToDataSet(result).Tables[0];

            if (aliases.Any())
            {
                for (var index = 0; index < dt.Columns.Count; index++)
                {
                    var col = dt.Columns[index];
                    var columnName = col.ColumnName;
                    // Returned column names are compared in lower case against the map keys, so a
                    // column FIELD0 is renamed back to PATIENT___NAME.
                    if (aliases.ContainsKey(columnName.ToLower()))
                    {
                        dt.Columns[index].ColumnName = aliases[columnName.ToLower()];
                        dt.Columns[index].Caption = aliases[columnName.ToLower()];
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Rewrites parameters the same way as ServiceGetDataTable, then runs the statement through
        /// the LWPV8_SQLExecute script; nothing is returned to the caller.
        /// </summary>
        private static void ServiceSQLExecute(string sqlStatement, Dictionary<string, object> @params)
        {
            var parrmList = new List<object>();

            var SQL = ColonNamesToAt(sqlStatement);

            if (@params == null)
            {
                @params = new Dictionary<string, object>();
            }

            foreach (var paramData in @params)
            {
                var newKey = paramData.Key;
                if (!newKey.StartsWith("@"))
                {
                    newKey = "@" + newKey;
                }

                if (SQL.Contains(newKey))
                {
                    var tempKey = string.Format("?{0}?", newKey);
                    SQL = Regex.Replace(SQL, Regex.Escape(newKey) + @"\b", tempKey);
                }
            }

            var sqlArray = SQL.Split(new[] { "?@" }, StringSplitOptions.None);

            for (var i = 1; i <= sqlArray.Length - 1; i++)
            {
                var tempData = sqlArray[i];
                var positionEnd = tempData.IndexOf('?');
                var paramService = tempData.Substring(0, positionEnd);

                if (@params.ContainsKey(paramService))
                {
                    parrmList.Add(@params[paramService]);
                }
                else
                {
                    paramService = "@" + paramService;
                    if (@params.ContainsKey(paramService))
                    {
                        parrmList.Add(@params[paramService]);
                    }
                }
            }

            SQL = ColonNamesToAt(sqlStatement);
            foreach (var paramData in @params)
            {
                var newKey = paramData.Key;
                if (!newKey.StartsWith("@"))
                {
                    newKey = "@" + newKey;
                }

                if (SQL.Contains(newKey))
                {
                    const string tempKey = "?";
                    SQL = Regex.Replace(SQL, Regex.Escape(newKey) + @"\b", tempKey);
                }
            }

            // GetAlias also shortens long bracketed names in the statement text sent here.
            var aliases = GetAlias(ref SQL);

            var parameters = new List<object>();
            parameters.Add(SQL);
            parameters.Add(parrmList.ToArray());

            // Like queries, statements on this route go through LimsRead, using the read session.
            LimsRead("iConnectV8.LWPV8_SQLExecute", parameters.ToArray());

            return;
        }

        #endregion

    }
}
