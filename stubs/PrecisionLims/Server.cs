// Stand-in for the Precision LIMS web service (its GenericServices endpoint and the iConnectV8 scripts
// ALDANIX.EvlaTra runs) over a SQLite database of its own (Schema.sql). It answers the JSON calls of the
// GenericServices stand-in (stubs/Precision): UserLogin, UserLogout, RunActionDirect. The T-SQL that
// SQLite lacks (TOP n, WITH (NOLOCK)) is adapted here.
// Start: mono PrecisionLims.exe http://127.0.0.1:5300/ <database file> <LIMS user> <LIMS password>
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PrecisionLims
{
    public class Server : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly SqliteConnection db;
        private readonly string user, password;
        private readonly HashSet<string> sessions = new HashSet<string>();

        public Server(string prefix, string databaseFile, string user, string password)
        {
            this.user = user;
            this.password = password;
            db = new SqliteConnection($"Data Source={databaseFile};Version=3");
            db.Open();
            using (var reader = new StreamReader(typeof(Server).Assembly.GetManifestResourceStream("Schema.sql")))
                Execute(reader.ReadToEnd());
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            using (new Server(args[0], args[1], args[2], args[3]))
            {
                Console.WriteLine($"Precision LIMS stand-in listening on {args[0]}, database {args[1]}");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            listener.Close();
            lock (db) db.Dispose();
        }

        /// <summary>Runs a statement with positional (?) arguments; used to seed the LIMS.</summary>
        public int Execute(string sql, params object[] args)
        {
            lock (db)
                using (var cmd = Command(sql, args))
                    return cmd.ExecuteNonQuery();
        }

        public DataTable Query(string sql, params object[] args)
        {
            var table = new DataTable("Table");
            lock (db)
                using (var cmd = Command(sql, args))
                using (var adapter = new SqliteDataAdapter(cmd))
                    adapter.Fill(table);
            return table;
        }

        private SqliteCommand Command(string sql, object[] args)
        {
            var cmd = new SqliteCommand(Adapt(sql), db);
            foreach (var arg in args ?? new object[0])
                cmd.Parameters.Add(new SqliteParameter { Value = arg ?? DBNull.Value });
            return cmd;
        }

        private static string Adapt(string sql)
        {
            // SQL Server's NOLOCK hint permits dirty reads. Here the hint is simply removed, and
            // the statement runs under SQLite's normal isolation.
            sql = Regex.Replace(sql, @"\s+with\s*\(\s*nolock\s*\)", "", RegexOptions.IgnoreCase);
            // Only the first TOP n is rewritten, and its LIMIT is appended to the end of the whole
            // statement. SQL Server applies TOP to its own query block, so a TOP inside a subquery
            // or one part of a union limits different rows here. The pattern also needs a digit
            // right after the space, so the form TOP (n), which SQL Server accepts, is left
            // unchanged and reaches SQLite as it is.
            var top = Regex.Match(sql, @"\btop\s+(\d+)\s+", RegexOptions.IgnoreCase);
            return top.Success ? sql.Remove(top.Index, top.Length) + " LIMIT " + top.Groups[1].Value : sql;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch { return; }
                var status = 200;
                JToken answer;
                try
                {
                    JObject body;
                    using (var reader = new JsonTextReader(new StreamReader(context.Request.InputStream, Encoding.UTF8)))
                        body = JObject.Load(reader);
                    answer = Answer(context, context.Request.Url.Segments.Last().Trim('/'), body, ref status);
                }
                catch (Exception ex)
                {
                    status = 500;
                    answer = ex.Message;
                }
                var bytes = Encoding.UTF8.GetBytes((answer ?? JValue.CreateNull()).ToString(Formatting.None));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private JToken Answer(HttpListenerContext context, string method, JObject body, ref int status)
        {
            var session = context.Request.Cookies["PrecisionSession"]?.Value;
            switch (method)
            {
                case "UserLogin":
                    if ((string)body["user"] != user || (string)body["password"] != password)
                        return false;
                    session = Guid.NewGuid().ToString("N");
                    lock (sessions) sessions.Add(session);
                    context.Response.SetCookie(new Cookie("PrecisionSession", session, "/"));
                    return true;
                case "UserLogout":
                    lock (sessions) sessions.Remove(session ?? "");
                    return true;
                case "RunActionDirect":
                    bool known;
                    lock (sessions) known = session != null && sessions.Contains(session);
                    if (!known)
                    {
                        status = 401;
                        return "Not logged in";
                    }
                    var result = Run((string)body["actionId"], body["parameters"] as JArray ?? new JArray());
                    return result == null ? JValue.CreateNull() : JToken.FromObject(result);
                default:
                    status = 404;
                    return $"Unknown method {method}";
            }
        }

        private object Run(string script, JArray args)
        {
            switch (script.Split('.').Last())
            {
                case "LWPV8_IsOnline":
                    return true;
                case "LWPV8_GetDataSet":
                    var set = new DataSet("NewDataSet");
                    set.Tables.Add(Query((string)args[0], Values(args[1])));
                    var xml = new StringWriter();
                    set.WriteXml(xml, XmlWriteMode.WriteSchema);
                    return xml.ToString();
                case "LWPV8_SQLExecute":
                    Execute((string)args[0], Values(args[1]));
                    return null;
                case "LWPV8_AddNewEntity":
                    return Safely(() => AddNewEntity((string)args[0], Fields(args[1], args[2])));
                case "LWPV8_SubmitSample":
                    return Safely(() => SubmitSample(Fields(args[0], args[1])));
                case "LWPV8_GetPatientReport":
                    var file = Query("Select ATTACHMENT From RES_ATTACHMENTS Where ORIGREC = ?", (string)args[0]);
                    return file.Rows.Count == 0 || file.Rows[0][0] is DBNull ? "" : Convert.ToBase64String((byte[])file.Rows[0][0]);
                default:
                    throw new Exception($"Unknown script {script}");
            }
        }

        private static object[] Safely(Func<string> write)
        {
            try { return new object[] { true, write() }; }
            catch (Exception ex) { return new object[] { false, ex.Message }; }
        }

        private static object[] Values(JToken args)
        {
            return (args as JArray ?? new JArray()).Select(v => v is JArray ? v.ToString(Formatting.None) : ((JValue)v).Value).ToArray();
        }

        private static Dictionary<string, JToken> Fields(JToken names, JToken values)
        {
            var fields = new Dictionary<string, JToken>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < names.Count(); i++)
                fields[(string)names[i]] = values[i];
            return fields;
        }

        /// <summary>Inserts one row; only the table's own columns are accepted. Returns the new ORIGREC.</summary>
        private string AddNewEntity(string table, Dictionary<string, JToken> fields)
        {
            var columns = Query($"PRAGMA table_info([{table.Replace("]", "")}])").Rows.Cast<DataRow>().Select(r => (string)r["name"]).ToList();
            if (columns.Count == 0)
                throw new Exception($"Unknown table {table}");
            var unknown = fields.Keys.FirstOrDefault(f => !columns.Contains(f, StringComparer.OrdinalIgnoreCase));
            if (unknown != null)
                throw new Exception($"Unknown field {unknown} in {table}");
            return Insert(table, fields.ToDictionary(f => f.Key, f => (object)(f.Value is JArray ? f.Value.ToString(Formatting.None) : ((JValue)f.Value).Value)));
        }

        private string Insert(string table, Dictionary<string, object> values)
        {
            lock (db)
            {
                Execute($"Insert Into {table} ({string.Join(", ", values.Keys.Select(k => $"[{k}]"))}) Values ({string.Join(", ", values.Keys.Select(k => "?"))})", values.Values.ToArray());
                var origrec = Query("Select last_insert_rowid()").Rows[0][0].ToString();
                // The LIMS numbers new patients itself.
                if (table == "PATIENTS")
                    Execute("Update PATIENTS Set PID = 'P' || ORIGREC Where ORIGREC = ? And PID Is Null", origrec);
                return origrec;
            }
        }

        /// <summary>Logs an order in CENTRALRECEIVING with its tests, drugs, ICD codes and container.</summary>
        private string SubmitSample(Dictionary<string, JToken> f)
        {
            object V(string name) => f.TryGetValue(name, out var v) && v is JValue value ? value.Value : null;
            var patient = Query("Select PID From PATIENTS Where ORIGREC = ?", V("PatientLimsKey"));
            if (patient.Rows.Count == 0)
                throw new Exception("Patient not found in LIMS");
            if (Query("Select 1 From RASCLIENTS Where RASCLIENTID = ?", V("RASCLIENTID")).Rows.Count == 0)
                throw new Exception("Client not found in LIMS");
            var contact = Query("Select CONTACTID From RASCLIENTCONTACTS Where ORIGREC = ?", V("PhysicianLimsKey"));
            lock (db)
            {
                var origrec = Insert("CENTRALRECEIVING", new Dictionary<string, object>
                {
                    ["ORDERFILLERNUMBER"] = V("SpecimenId"), ["PID"] = patient.Rows[0][0], ["RASCLIENTID"] = V("RASCLIENTID"),
                    ["CONTACTID"] = contact.Rows.Count > 0 ? contact.Rows[0][0] : null, ["INSURER"] = V("PrimaryInsuranceLimsKey"),
                    ["SECOND_INSURER"] = V("SecondaryInsuranceLimsKey"), ["SUBMITTING_SYSTEM"] = "ICONNECT",
                    ["ORDERING_PHYSICIAN"] = V("OrderingPhysicianInitials"), ["DATE_RECEIVED"] = DateTime.Now, ["DISPSTS"] = "Logged",
                    ["SUBMITTED_ON"] = V("DateSubmitted"), ["DATE_COLLECTED"] = V("DateCollected"), ["BILLINGMETHOD"] = V("BillingMethod"),
                    ["CNSOTHER"] = V("CnsOther"), ["WARD"] = V("SpecimenTemperature"), ["REQUEST_SPECIAL_REQUIREMENTS"] = V("RequestSpecialRequirements"),
                    ["STATUS"] = "Logged", ["COMMENTS"] = V("Comment"), ["FORMNAME"] = V("FormName")
                });
                var folderNo = "F" + origrec;
                Execute("Update CENTRALRECEIVING Set FOLDERNO = ? Where ORIGREC = ?", folderNo, origrec);
                Execute("Insert Into SAMPLECONTAINERS (FOLDERNO, SAMPLETYPE) Values (?, ?)", folderNo, V("SpecimenType"));
                foreach (var test in (f.TryGetValue("Tests", out var t) ? t as JArray : null) ?? new JArray())
                    Execute("Insert Into CENTRALRECEIVING_TESTS (FOLDERNO, TESTNAME, CATEGORY) Values (?, ?, ?)", folderNo, (string)test[0], (string)test[1]);
                foreach (var drug in (f.TryGetValue("Drugs", out var d) ? d as JArray : null) ?? new JArray())
                    Execute("Insert Into CENTRALRECV_MEDICATIONS (FOLDERNO, DRUG_ID) Values (?, ?)", folderNo, (string)drug);
                foreach (var icd in (f.TryGetValue("IcdCodes", out var i) ? i as JArray : null) ?? new JArray())
                    Execute("Insert Into CENTRALRECEIVING_ICD (FOLDERNO, ICD9_CODE) Values (?, ?)", folderNo, (string)icd);
                return origrec;
            }
        }
    }
}
