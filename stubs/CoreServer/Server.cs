// Stands in for the ALDANIX core server (ALDANIX.Core), which the code base does not hold.
// An HttpListener at the host root serving the routes LimsConnect, sytaRex and the plug-ins call
// (see CORE-API.md), and, on their own paths, the Slack webhook (/slack), the error-mail endpoint
// (/ext/email) and the Mirth engine (/mirth); what these receive goes to the console and outside.log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.VisualBasic.FileIO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using static CoreServer.Store;

namespace CoreServer
{
    public class Server
    {
        const string CookieName = "CoreSession";
        const StringComparison CI = StringComparison.OrdinalIgnoreCase;
        static readonly CamelCaseNamingStrategy Camel = new CamelCaseNamingStrategy();

        readonly HttpListener listener = new HttpListener();
        readonly Store store;
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();   // cookie value -> user name
        readonly object logLock = new object();

        public Server(string prefix, string dataFolder, string usersFile)
        {
            store = new Store(dataFolder, usersFile);
            listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        class HttpStatus : Exception
        {
            public readonly int Code;
            public HttpStatus(int code, string message) : base(message) { Code = code; }
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var res = ctx.Response;
            var path = req.Url.AbsolutePath.Trim('/');
            int status = 200;
            object result;
            try
            {
                string body;
                using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                var segments = path.Split('/').Select(Uri.UnescapeDataString).ToArray();
                lock (store) result = Route(req, res, segments, body);
            }
            catch (HttpStatus h) { status = h.Code; result = h.Message; }
            catch (Exception ex) { status = 500; result = "ERROR: " + ex.Message; }

            // LimsConnect reads its own controller's answers PascalCase ("LimsKey"); everything else,
            // and anything asked for with Accept: application/json (sytaRex), goes out camelCase.
            bool camel = !path.StartsWith("limsconnect/", CI) || AcceptsJson(req);
            byte[] bytes;
            res.ContentType = "text/plain; charset=utf-8";
            if (result is byte[] b) { bytes = b; res.ContentType = "application/octet-stream"; }
            else if (result is JToken t)
            {
                bytes = Encoding.UTF8.GetBytes(Cased(t, camel).ToString(Formatting.None));
                res.ContentType = "application/json; charset=utf-8";
            }
            else bytes = Encoding.UTF8.GetBytes(result as string ?? "");
            try
            {
                res.StatusCode = status;
                res.ContentLength64 = bytes.Length;
                res.OutputStream.Write(bytes, 0, bytes.Length);
                res.Close();
            }
            catch (Exception) { }
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {req.HttpMethod} /{path} -> {status}");
        }

        static bool AcceptsJson(HttpListenerRequest req) => (req.Headers["Accept"] ?? "").IndexOf("application/json", CI) >= 0;

        static JToken Cased(JToken t, bool camel)
        {
            if (t is JObject o)
            {
                var r = new JObject();
                foreach (var p in o.Properties())
                {
                    var n = p.Name.Length == 0 ? "" : camel ? Camel.GetPropertyName(p.Name, false) : char.ToUpperInvariant(p.Name[0]) + p.Name.Substring(1);
                    if (r.Property(n) == null) r.Add(n, Cased(p.Value, camel));
                }
                return r;
            }
            return t is JArray a ? new JArray(a.Select(x => Cased(x, camel))) : t;
        }

        void Outside(string line)
        {
            line = Regex.Replace(line, @"\s*[\r\n]+\s*", " ");
            lock (logLock)
            {
                Console.WriteLine(line);
                File.AppendAllText(Path.Combine(store.Folder, "outside.log"), line + Environment.NewLine);
            }
        }

        JObject User(string name) =>
            store.Repo("Users", false).FirstOrDefault(u => string.Equals(Str(u, "UserName"), name, CI));

        static JObject Public(JObject user)
        {
            if (user == null) return null;
            var copy = (JObject)user.DeepClone();
            Prop(copy, "Password")?.Remove();
            return copy;
        }

        static int Int(string s, int fallback) => int.TryParse(s, out var n) ? n : fallback;

        static string JsonString(string body)
        {
            try { return Parse(body) is JValue v && v.Type == JTokenType.String ? (string)v : body.Trim(); }
            catch (JsonException) { return body.Trim(); }
        }

        static string Form(string body, string field) =>
            body.Split('&').Select(kv => kv.Split(new[] { '=' }, 2)).Where(kv => kv.Length == 2 && kv[0] == field)
                .Select(kv => Uri.UnescapeDataString(kv[1].Replace('+', ' '))).FirstOrDefault();

        /// <summary>The content of the multipart part named "file".</summary>
        static string FilePart(string contentType, string body)
        {
            var boundary = "--" + Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)").Groups[1].Value;
            foreach (var part in body.Split(new[] { boundary }, StringSplitOptions.None))
            {
                var end = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (end > 0 && Regex.IsMatch(part.Substring(0, end), "\\bname=\"?file\"?(;|\\s|$)", RegexOptions.IgnoreCase))
                    return part.Substring(end + 4, part.Length - end - 4 - (part.EndsWith("\r\n") ? 2 : 0));
            }
            throw new HttpStatus(400, "The upload has no part named file");
        }

        /// <summary>One object per data row of the CSV, keyed by the Key of the template field whose Label or Key heads the column.</summary>
        static List<JObject> SheetRows(JObject template, string csv)
        {
            var fields = (Val(template, "Fields") as JArray ?? new JArray()).OfType<JObject>().ToList();
            var rows = new List<JObject>();
            using (var parser = new TextFieldParser(new StringReader(csv)) { Delimiters = new[] { "," }, HasFieldsEnclosedInQuotes = true })
            {
                var keys = parser.EndOfData ? new string[0] : parser.ReadFields().Select(h => Str(fields.FirstOrDefault(f =>
                    string.Equals(Str(f, "Label"), h.Trim(), CI) || string.Equals(Str(f, "Key"), h.Trim(), CI)), "Key")).ToArray();
                while (!parser.EndOfData)
                {
                    var cells = parser.ReadFields();
                    var row = new JObject();
                    for (int i = 0; i < keys.Length && i < cells.Length; i++)
                        if (keys[i] != null) row[keys[i]] = cells[i];
                    rows.Add(row);
                }
            }
            return rows;
        }

        JObject FileObject(string name)
        {
            var path = Path.Combine(store.Folder, name + ".json");
            return File.Exists(path) ? (JObject)Parse(File.ReadAllText(path)) : new JObject();
        }

        JObject Login(JObject r, HttpListenerResponse res)
        {
            var user = User(Str(r, "UserName"));
            int result = user == null ? 5 : Str(user, "Password") == Str(r, "Password") ? 1 : 2;
            if (result == 1)
            {
                var id = Guid.NewGuid().ToString("N");
                sessions[id] = Str(user, "UserName");
                res.AppendHeader("Set-Cookie", $"{CookieName}={id}; Path=/; HttpOnly");
            }
            return new JObject
            {
                ["Result"] = result, ["ResultString"] = result == 1 ? "Success" : result == 2 ? "InvalidPassword" : "UserNotFound",
                ["MustChangePassword"] = false, ["FailedLoginAttempts"] = 0, ["Required2fa"] = false, ["User"] = result == 1 ? Public(user) : null
            };
        }

        object Route(HttpListenerRequest req, HttpListenerResponse res, string[] s, string body)
        {
            string S(int i) => i < s.Length ? s[i] : "";
            JToken Body() => string.IsNullOrWhiteSpace(body) ? JValue.CreateNull() : Parse(body);
            JObject Obj() => Body() as JObject ?? new JObject();
            var c = S(0).ToLowerInvariant();
            var m = S(1).ToLowerInvariant();
            var verb = req.HttpMethod.ToUpperInvariant();

            // Outside services, on their own paths and without a session.
            if (c == "slack")
            {
                var p = Parse(Form(body, "payload") ?? body) as JObject;
                Outside($"SLACK: [{Str(p, "channel")}] {Str(p, "text")}");
                return "ok";
            }
            if (c == "email" || (c == "ext" && m == "email"))
            {
                var o = Obj();
                Outside($"EMAIL: {Str(o, "Subject")} to {Str(o, "ToEmail")}: {Regex.Replace(Str(o, "htmlbody") ?? "", "<br ?/?>", " | ")}");
                return "OK";
            }
            if (c == "mirth")
            {
                var auth = (req.Headers["Authorization"] ?? "").Split(' ');
                var cred = auth.Length == 2 && auth[0].Equals("Basic", CI) ? Encoding.UTF8.GetString(Convert.FromBase64String(auth[1])).Split(new[] { ':' }, 2) : new string[0];
                if (cred.Length != 2 || User(cred[0]) == null || Str(User(cred[0]), "Password") != cred[1]) throw new HttpStatus(401, "Unauthorized");
                var list = store.ReadList("mirth");
                list.Add(new JObject { ["Stamp"] = DateTime.UtcNow.ToString("o"), ["User"] = cred[0], ["Message"] = Body() });
                store.WriteList("mirth", list);
                Outside("MIRTH: " + (body.Length > 300 ? body.Substring(0, 300) + "…" : body));
                return "OK";
            }

            if (c == "loginpage" && m == "synclogin") return Login(Obj(), res);
            if (!sessions.TryGetValue(req.Cookies[CookieName]?.Value ?? "", out var userName)) throw new HttpStatus(401, "Not logged in");

            switch (c + "/" + m)
            {
                case "limsconnect/getsyncs":
                    return new JObject { ["RepoTypes"] = new JObject(store.RepositoryNames.Select(n => new JProperty(n, typeof(JObject).AssemblyQualifiedName))) };
                case "limsconnect/getsyncjournals": return store.Journals(Int(S(2), 50));
                case "limsconnect/getsyncrunners": return store.Runners(Int(S(2), 50));
                case "limsconnect/getentityitem": return store.Get(S(2), S(3));
                case "limsconnect/upsert":
                {
                    var o = Obj();
                    var item = Val(o, "Item") as JObject ?? (Str(o, "JsonObjectString") is string js ? Parse(js) as JObject : null);
                    var repo = Str(o, "RepositoryName") ?? Str(o, "EntityName");
                    if (item == null || string.IsNullOrEmpty(repo)) return "ERROR: the request names no repository or item";
                    return store.Upsert(repo, item, !"false".Equals(Str(o, "RecordJournal"), CI));
                }
                case "limsconnect/fromclient":
                {
                    var key = store.FromClient(Obj());
                    return AcceptsJson(req) ? (object)new JValue(key) : key;
                }
                case "limsconnect/upsertclientkey":
                {
                    var o = Obj();
                    return store.SetClientKey(Str(o, "EntityName"), Str(o, "ALDANIXKey"), Str(o, "ClientName"), Str(o, "ClientKey")) ? "OK" : "Error: no such item";
                }
                case "limsconnect/archivejournal": return store.Archive(JsonString(body)).ToString();
                case "limsconnect/cleanup": return store.CleanUp().ToString();
                case "limsconnect/processnotifications": return store.ProcessNotifications(Outside).ToString();
                case "limsconnect/sendemail": store.Record("SendEmail", Body()); return "OK";
                case "limsconnect/journalerror": store.Record("JournalError", Body()); return "OK";
                case "limsconnect/recorderror": store.Record("RecordError", Body()); return "OK";
                case "limsconnect/reportentityerror":
                    store.Record("ReportEntityError", new JObject { ["ALDANIXEntityName"] = S(2), ["Title"] = S(3), ["LastError"] = Body() });
                    return "OK";
                case "limsconnect/getbyclientkey":
                case "limsconnect/getornewbyclientkey":
                {
                    var o = Obj();
                    var found = store.GetByClientKey(Str(o, "RepositoryName"), Str(o, "ClientName"), Str(o, "ClientKey"));
                    return found ?? (m == "getornewbyclientkey" ? store.NewWithClientKey(Str(o, "ClientName"), Str(o, "ClientKey")) : null);
                }
                case "limsconnect/getcoresettings": return FileObject("coresettings");
                case "limsconnect/encryptionkeys": return FileObject("encryptionkeys");
                case "limsconnect/getcurrentuser": return Public(User(userName));
                case "limsconnect/restartservice": store.Load(); return "OK";

                case "entity/getall": return new JArray(store.Repo(S(2), false).Select(e => Safe(S(2), e)));
                case "entity/lookup": return new JArray(store.Find(S(2), Val(Obj(), "Filters")));
                case "entity/deletebyfilter": return new JValue(store.DeleteByFilter(S(2), Body()));
                case "entity/getbyclientkey": return store.GetByClientKey(S(2), S(3), S(4));
                case "entity/getupdated": return store.Get(S(2), S(3));
                case "entity/batchinput":
                {
                    // Reading the sheet is the core's work: the stand-in reads a CSV whose header row names the template's fields.
                    var template = store.Get("BatchUpload", S(2)) ?? throw new HttpStatus(404, "No batch upload template " + S(2));
                    return new JArray(SheetRows(template, FilePart(req.ContentType, body)));
                }
                case "entity/batchupload":
                    if (verb == "GET") return s.Length > 2 ? store.Get("BatchUpload", S(2)) : (JToken)new JArray(store.Repo("BatchUpload", false));
                    var model = Str(store.Get("BatchUpload", S(2)), "ModelName") ?? S(2);
                    return new JArray(Body().OfType<JObject>().ToList().Select(i => store.Upsert(model, i, true)));

                case "data/getdata": return store.Page(store.RepoForKey(S(2)), Obj());
                case "data/query": { var o = Obj(); return store.Page(store.RepoForKey(Str(o, "DataRequestKey")), o); }

                case "reporting/getreportbykey": return store.ReportBytes(S(2)) ?? throw new HttpStatus(404, "No report file for " + S(2));
                case "reporting/addreportinfofromclient": return store.Upsert("Report", Obj(), true);
                case "reporting/facilityreportsasnevernew": return store.FacilityReportsAsNeverNew(Obj()).ToString();

                case "reporting/getreportsformigration":
                {
                    var o = Obj();
                    return new JArray(store.Repo("Report", false).Where(r => Str(r, "MovedToS3") != "True"
                        && Cmp(Str(r, "Stamp"), Str(o, "StartDate")) >= 0 && Cmp(Str(r, "Stamp"), Str(o, "EndDate")) <= 0));
                }
                case "reporting/movereporttos3":
                {
                    // Moving the file to S3 is the core's work: the stand-in marks the report moved and logs each attempt.
                    var found = store.Get("Report", S(2)) != null;
                    Outside($"S3: move report {S(2)} " + (found ? "done" : "failed, no such report"));
                    if (found) store.Upsert("Report", new JObject { ["Key"] = S(2), ["MovedToS3"] = true, ["MovedToS3Stamp"] = DateTime.UtcNow.ToString("o") }, false);
                    return new JObject { ["IsGood"] = found, ["Message"] = found ? "" : "No report " + S(2) };
                }

                case "admin/roledetails":
                {
                    var role = store.Get("Role", S(2)) ?? throw new HttpStatus(404, "No role " + S(2));
                    var users = store.Repo("Users", false).Where(u => string.Equals(Str(u, "DefaultRoleKey"), S(2), CI)).Select(u => Str(u, "UserName"));
                    var lines = new List<string> { $"Role: {Str(role, "Name")}", $"Description: {Str(role, "Description")}", "Users: " + string.Join(", ", users) };
                    lines.AddRange(role.Properties().Where(p => p.Name.EndsWith("Permissions", CI) && p.Value is JArray).Select(p => p.Name + ": "
                        + string.Join(", ", p.Value.OfType<JObject>().Where(x => Str(x, "HasAccess") != "False").Select(x => Str(x, "UniqueId")))));
                    return new JValue(string.Join(Environment.NewLine, lines));
                }
                case "admin/users": return new JArray(store.Repo("Users", false).Select(Public));
                case "admin/user":
                {
                    var o = Obj();
                    if (string.IsNullOrEmpty(Str(o, "Password"))) Prop(o, "Password")?.Remove();
                    return Public(store.Upsert("Users", o, false));
                }
            }
            if (c == "entity" && s.Length >= 2)
            {
                if (verb == "POST" && S(2).Equals("First", CI)) return store.Find(S(1), Body()).FirstOrDefault();
                if (verb == "PUT" && s.Length == 2) return store.Upsert(S(1), Obj(), true);
                if (verb == "GET" && s.Length == 3) return Safe(S(1), store.Get(S(1), S(2)));
                if (verb == "DELETE" && s.Length == 3) return store.Delete(S(1), S(2)) ? "OK" : "";
            }
            if (c == "exportdata") return store.Page(store.RepoForKey(S(1)), new JObject { ["NumberPerPage"] = 0 })["Data"];
            if (c == "dashboardpage" && verb == "PUT")
            {
                // One dashboard page: a save replaces the stored one.
                var page = Obj();
                Set(page, "Key", Str(store.Repo("DashboardPage", false).FirstOrDefault(), "Key"));
                return store.Upsert("DashboardPage", page, false);
            }
            if (c == "dashboardpage") return store.Repo("DashboardPage", false).FirstOrDefault() ?? new JObject();
            throw new HttpStatus(404, $"No route {verb} /{string.Join("/", s)}");
        }

        static JObject Safe(string repo, JObject e) => Norm(repo) == "users" ? Public(e) : e;
    }

    public static class Program
    {
        /// <summary>CoreServer.exe [prefix] [dataFolder] [usersFile]; runs until killed.</summary>
        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5100/";
            var data = args.Length > 1 ? args[1] : "./coredata";
            var users = args.Length > 2 ? args[2] : Path.Combine(data, "users.json");
            new Server(prefix, data, users).Start();
            Console.WriteLine($"Core stand-in listening on {prefix} (data {Path.GetFullPath(data)}, users {Path.GetFullPath(users)})");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
