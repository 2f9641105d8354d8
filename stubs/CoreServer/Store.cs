// Stands in for the ALDANIX core server (ALDANIX.Core), which the code base does not hold.
// The core's data: one JSON file per repository (<Repo>.json, an array of entity objects) in the
// data folder, plus journals.json, runners.json, outbox.json and mirth.json; filter and paged queries.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CoreServer
{
    public class Store
    {
        static readonly string[] Reserved = { "journals", "runners", "outbox", "mirth", "coresettings", "encryptionkeys" };
        static readonly string[] Operators = { "None", "Contains", "Equals", "NotEqual", "IsNull", "IsNotNull", "DoesNotContain", "Between", "StartWith", "EndWith",
            "Greater", "GreaterEquals", "Less", "LessEquals", "Includes", "IncludesString", "NotStartWith", "NotEndWith", "NullOrEmptyParameter", "NotNullOrEmptyParameter" };
        const StringComparison CI = StringComparison.OrdinalIgnoreCase;

        readonly string folder, usersFile;
        readonly Dictionary<string, string> names = new Dictionary<string, string>();          // normalised name -> file name
        readonly Dictionary<string, List<JObject>> repos = new Dictionary<string, List<JObject>>();

        public string Folder => folder;

        public Store(string folder, string usersFile)
        {
            this.folder = Path.GetFullPath(folder);
            this.usersFile = Path.GetFullPath(usersFile);
            Directory.CreateDirectory(this.folder);
            Load();
        }

        /// <summary>Repository names ignore case; "Reporting" is the "Report" repository.</summary>
        public static string Norm(string repo)
        {
            var n = (repo ?? "").Trim().ToLowerInvariant();
            return n == "reporting" ? "report" : n;
        }

        public void Load()
        {
            repos.Clear();
            names.Clear();
            foreach (var f in Directory.GetFiles(folder, "*.json").OrderBy(f => f, StringComparer.Ordinal))
            {
                var name = Path.GetFileNameWithoutExtension(f);
                if (!Reserved.Contains(name.ToLowerInvariant()) && Path.GetFullPath(f) != usersFile)
                    LoadRepo(name, f);
            }
            repos.Remove("users");
            LoadRepo("Users", usersFile);
        }

        void LoadRepo(string name, string path)
        {
            if (!File.Exists(path)) return;
            var list = Repo(name, true);
            bool keyed = false;
            foreach (var o in ((JArray)Parse(File.ReadAllText(path))).Children<JObject>())
            {
                var key = Str(o, "Key");
                if (string.IsNullOrEmpty(key) || key != key.ToUpperInvariant()) { Set(o, "Key", string.IsNullOrEmpty(key) ? NewKey() : key.ToUpperInvariant()); keyed = true; }
                if (Norm(name) != "users") SetLims(o, GetLims(o));
                list.Add(o);
            }
            if (keyed) Save(name);
        }

        public List<JObject> Repo(string name, bool create)
        {
            var n = Norm(name);
            if (!repos.TryGetValue(n, out var list) && create)
            {
                repos[n] = list = new List<JObject>();
                names[n] = n == "report" ? "Report" : n == "users" ? "Users" : char.ToUpperInvariant(name.Trim()[0]) + name.Trim().Substring(1);
            }
            return list ?? new List<JObject>();
        }

        public IEnumerable<string> RepositoryNames => names.Where(kv => kv.Key != "users").Select(kv => kv.Value);

        void Save(string name)
        {
            var n = Norm(name);
            var path = n == "users" ? usersFile : Path.Combine(folder, names[n] + ".json");
            File.WriteAllText(path, new JArray(repos[n]).ToString(Formatting.Indented));
        }

        #region JSON helpers (property names match ignoring case)

        public static JToken Parse(string text)
        {
            using (var r = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                return JToken.ReadFrom(r);
        }

        public static JProperty Prop(JObject o, string name) =>
            o?.Properties().FirstOrDefault(p => string.Equals(p.Name, name, CI));

        public static JToken Val(JObject o, string name) => Prop(o, name)?.Value;

        public static string Text(JToken t)
        {
            if (t == null || t.Type == JTokenType.Null || t.Type == JTokenType.Undefined) return null;
            if (t is JValue v) return v.Value is DateTime d ? d.ToString("o") : Convert.ToString(v.Value, CultureInfo.InvariantCulture);
            return t.ToString(Formatting.None);
        }

        public static string Str(JObject o, string name) => Text(Val(o, name));

        public static void Set(JObject o, string name, JToken value)
        {
            var p = Prop(o, name);
            if (p != null) p.Value = value; else o[name] = value;
        }

        public static string NewKey() => Guid.NewGuid().ToString().ToUpperInvariant();
        static string Now() => DateTime.UtcNow.ToString("o");

        #endregion

        #region Entities and the client-key index

        public JObject Get(string repo, string key) =>
            string.IsNullOrEmpty(key) ? null : Repo(repo, false).FirstOrDefault(e => string.Equals(Str(e, "Key"), key, CI));

        /// <summary>LimsKey, ClientKey and systemgeneratedlimsKey hold the same lower-case "&lt;client|key&gt;*…" text.</summary>
        static string GetLims(JObject o) =>
            new[] { "LimsKey", "ClientKey", "systemgeneratedlimsKey" }.Select(n => Str(o, n)).FirstOrDefault(s => !string.IsNullOrEmpty(s)) ?? "";

        static void SetLims(JObject o, string lims)
        {
            foreach (var n in new[] { "LimsKey", "ClientKey", "systemgeneratedlimsKey" })
            {
                Prop(o, n)?.Remove();
                o[n] = (lims ?? "").ToLowerInvariant();
            }
        }

        static Dictionary<string, string> ClientKeys(string lims)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var part in (lims ?? "").Split('*').Select(x => x.Split('|')).Where(x => x.Length > 1))
                result[part[0].Replace("<", "")] = part[1].Replace(">", "");
            return result;
        }

        static string UpsertKey(string lims, string client, string key)
        {
            if (string.IsNullOrEmpty(key)) return lims;
            var prefix = "<" + client.ToLowerInvariant() + "|";
            var parts = (lims ?? "").ToLowerInvariant().Split('*').Where(x => x != "").ToList();
            var at = parts.FindIndex(x => x.StartsWith(prefix));
            var entry = prefix + key.ToLowerInvariant() + ">";
            if (at >= 0) parts[at] = entry; else parts.Add(entry);
            return string.Join("*", parts);
        }

        public JObject GetByClientKey(string repo, string client, string clientKey)
        {
            if (string.IsNullOrEmpty(client) || string.IsNullOrEmpty(clientKey)) return null;
            return Repo(repo, false).FirstOrDefault(e => ClientKeys(GetLims(e)).TryGetValue(client, out var k) && string.Equals(k, clientKey, CI));
        }

        public JObject NewWithClientKey(string client, string clientKey)
        {
            var o = new JObject { ["Key"] = "" };
            SetLims(o, UpsertKey("", client, clientKey));
            return o;
        }

        /// <summary>
        /// Saves the item: matched by Key (or by the client key when a client is given), merged over
        /// the stored entity; a new entity gets an upper-case GUID key. Records a journal if asked.
        /// </summary>
        public JObject Upsert(string repo, JObject item, bool journal, string client = null, string clientKey = null)
        {
            var list = Repo(repo, true);
            var existing = Get(repo, Str(item, "Key"));
            if (existing == null && client != null) existing = GetByClientKey(repo, client, clientKey);
            var lims = existing == null ? "" : GetLims(existing);
            foreach (var kv in ClientKeys(GetLims(item))) lims = UpsertKey(lims, kv.Key, kv.Value);
            var saved = existing ?? new JObject();
            foreach (var p in item.Properties().ToList())
            {
                Prop(saved, p.Name)?.Remove();
                saved.Add(p.Name, p.Value.DeepClone());
            }
            var key = Str(saved, "Key");
            Set(saved, "Key", string.IsNullOrEmpty(key) ? NewKey() : key.ToUpperInvariant());
            if (client != null) lims = UpsertKey(lims, client, clientKey);
            SetLims(saved, lims);
            if (Prop(saved, "Stamp") == null) saved["Stamp"] = Now();
            if (Prop(saved, "CreationDate") == null) saved["CreationDate"] = Now();
            if (existing == null) list.Add(saved);
            Save(repo);
            if (journal) AddJournal(repo, existing == null ? "Add" : "Update", saved);
            return saved;
        }

        public bool Delete(string repo, string key, bool journal = true)
        {
            var e = Get(repo, key);
            if (e == null) return false;
            Repo(repo, false).Remove(e);
            Save(repo);
            if (journal) AddJournal(repo, "Delete", e);
            return true;
        }

        public bool SetClientKey(string repo, string key, string client, string clientKey)
        {
            var e = Get(repo, key);
            if (e == null) return false;
            SetLims(e, UpsertKey(GetLims(e), client, clientKey));
            Save(repo);
            return true;
        }

        /// <summary>
        /// A client's journal (SyncRecord): its EntityObject is saved, matched by Keys["ALDANIX"] or
        /// by the sending client's key, which is added to LimsKey. No core journal is recorded: the
        /// sync agent passes the change on to the other clients itself. Returns the core key.
        /// </summary>
        public string FromClient(JObject record)
        {
            var repo = Str(record, "ALDANIXEntityName");
            var keys = Val(record, "Keys") as JObject;
            var from = Str(record, "SyncFrom");
            var coreKey = Str(keys, "ALDANIX");
            var clientKey = from == null ? null : Str(keys, from);
            if (string.IsNullOrEmpty(repo)) return "Error: the journal names no ALDANIXEntityName";
            if (string.Equals(Str(record, "CrudAction"), "Delete", CI))
            {
                var gone = Get(repo, coreKey) ?? GetByClientKey(repo, from, clientKey);
                if (gone == null) return "Error: no such item to delete";
                Delete(repo, Str(gone, "Key"), false);
                return Str(gone, "Key");
            }
            if (!(Val(record, "EntityObject") is JObject item)) return "Error: the journal carries no EntityObject";
            item = (JObject)item.DeepClone();
            if (!string.IsNullOrEmpty(coreKey) && string.IsNullOrEmpty(Str(item, "Key"))) Set(item, "Key", coreKey);
            return Str(Upsert(repo, item, false, string.IsNullOrEmpty(clientKey) ? null : from, clientKey), "Key");
        }

        #endregion

        #region Journals, runners, outbox (each a JSON array file, read and rewritten on every call)

        public List<JObject> ReadList(string name)
        {
            var path = Path.Combine(folder, name + ".json");
            return File.Exists(path) ? ((JArray)Parse(File.ReadAllText(path))).Children<JObject>().ToList() : new List<JObject>();
        }

        public void WriteList(string name, List<JObject> list) =>
            File.WriteAllText(Path.Combine(folder, name + ".json"), new JArray(list).ToString(Formatting.Indented));

        void AddJournal(string repo, string action, JObject e)
        {
            var keys = new JObject { ["ALDANIX"] = Str(e, "Key") };
            foreach (var kv in ClientKeys(GetLims(e))) keys[kv.Key] = kv.Value;
            var list = ReadList("journals");
            list.Add(new JObject
            {
                ["Stamp"] = Now(), ["SyncFrom"] = "ALDANIX", ["ClientSyncId"] = NewKey(), ["Priority"] = 200, ["SyncAttempts"] = 0,
                ["ALDANIXEntityName"] = repo, ["Keys"] = keys, ["CrudAction"] = action, ["Archived"] = false
            });
            WriteList("journals", list);
        }

        static bool Archived(JObject o) => Val(o, "Archived")?.Type == JTokenType.Boolean ? (bool)Val(o, "Archived") : false;

        public JArray Journals(int max) =>
            new JArray(ReadList("journals").Where(j => !Archived(j)).OrderBy(j => (int?)Num(Val(j, "Priority")) ?? 200).Take(max));

        /// <summary>Runners are queued by writing runners.json; each gets a FromKey when first served.</summary>
        public JArray Runners(int max)
        {
            var list = ReadList("runners");
            foreach (var r in list.Where(r => string.IsNullOrEmpty(Str(r, "FromKey")))) Set(r, "FromKey", NewKey());
            WriteList("runners", list);
            return new JArray(list.Where(r => !Archived(r)).Take(max));
        }

        /// <summary>Archives the journal with this ClientSyncId or the runner with this FromKey.</summary>
        public int Archive(string id)
        {
            int count = 0;
            foreach (var (file, field) in new[] { ("journals", "ClientSyncId"), ("runners", "FromKey") })
            {
                var list = ReadList(file);
                foreach (var o in list.Where(o => !Archived(o) && string.Equals(Str(o, field), id, CI)))
                {
                    Set(o, "Archived", true);
                    Set(o, "ArchivedStamp", Now());
                    count++;
                }
                WriteList(file, list);
            }
            return count;
        }

        public void Record(string kind, JToken body)
        {
            var list = ReadList("outbox");
            list.Add(new JObject { ["Id"] = NewKey(), ["Kind"] = kind, ["Stamp"] = Now(), ["Body"] = body, ["Sent"] = false });
            WriteList("outbox", list);
        }

        /// <summary>Sends (hands to the log) every outbox entry not yet sent and marks it sent.</summary>
        public int ProcessNotifications(Action<string> send)
        {
            var list = ReadList("outbox");
            var due = list.Where(o => !(Val(o, "Sent")?.Type == JTokenType.Boolean && (bool)Val(o, "Sent"))).ToList();
            foreach (var o in due)
            {
                var b = Val(o, "Body") as JObject;
                var what = b == null ? Text(Val(o, "Body"))
                    : Str(b, "Subject") != null ? $"{Str(b, "Subject")} to {Str(b, "ToEmail")} (template {Str(b, "Template")})"
                    : $"{Str(b, "ALDANIXEntityName")} {Str(b, "Title")} {Str(b, "LastError")}";
                send($"OUTBOX {Str(o, "Kind")}: {what}");
                Set(o, "Sent", true);
                Set(o, "SentStamp", Now());
            }
            WriteList("outbox", list);
            return due.Count;
        }

        /// <summary>Purges archived journals and runners and sent outbox entries.</summary>
        public int CleanUp()
        {
            int count = 0;
            foreach (var file in new[] { "journals", "runners", "outbox" })
            {
                var list = ReadList(file);
                var keep = list.Where(o => !Archived(o) && !(file == "outbox" && Val(o, "Sent")?.Type == JTokenType.Boolean && (bool)Val(o, "Sent"))).ToList();
                count += list.Count - keep.Count;
                WriteList(file, keep);
            }
            return count;
        }

        #endregion

        #region Reports

        public byte[] ReportBytes(string key)
        {
            var r = Get("Report", key);
            var b64 = Str(r, "AttachmentFileBytes");
            if (!string.IsNullOrEmpty(b64)) return Convert.FromBase64String(b64);
            var loc = Str(r, "StorageLocation");
            if (!string.IsNullOrEmpty(loc) && File.Exists(Path.Combine(folder, loc))) return File.ReadAllBytes(Path.Combine(folder, loc));
            return null;
        }

        /// <summary>Sets IsOld on the facility's reports stamped at or before ToStamp.</summary>
        public int FacilityReportsAsNeverNew(JObject body)
        {
            var facility = Str(body, "FacilityKey");
            var to = Str(body, "ToStamp");
            var hits = Repo("Report", false).Where(r => string.Equals(Str(r, "FacilityKey"), facility, CI) && Cmp(Str(r, "Stamp"), to) <= 0).ToList();
            foreach (var r in hits) Set(r, "IsOld", true);
            if (hits.Count > 0) Save("Report");
            return hits.Count;
        }

        #endregion

        #region Queries

        /// <summary>Data request keys: a repository name, AllXs / AdminAllXs, or a repository name prefix (StaticData…).</summary>
        public string RepoForKey(string key)
        {
            key = key ?? "";
            if (repos.ContainsKey(Norm(key))) return key;
            if (key.Equals("AdminAllSpecimens", CI)) return "TestOrder";
            var k = Regex.Replace(key, "^(AdminAll|All)", "", RegexOptions.IgnoreCase);
            var single = k.EndsWith("ies", CI) ? k.Substring(0, k.Length - 3) + "y" : k.EndsWith("s", CI) ? k.Substring(0, k.Length - 1) : k;
            if (repos.ContainsKey(Norm(single))) return single;
            return names.Values.Where(n => key.StartsWith(n, CI)).OrderByDescending(n => n.Length).FirstOrDefault() ?? single;
        }

        public List<JObject> Find(string repo, JToken filters) =>
            Repo(repo, false).Where(e => Match(e, filters)).ToList();

        public int DeleteByFilter(string repo, JToken filters)
        {
            var hits = Find(repo, filters);
            foreach (var e in hits) Delete(repo, Str(e, "Key"));
            return hits.Count;
        }

        /// <summary>DataRequestFilter / DataRequest: filters, global search, ordering, 1-based pages.</summary>
        public JObject Page(string repo, JObject req)
        {
            IEnumerable<JObject> rows = Find(repo, Val(req, "Filters"));
            var search = Str(req, "GlobalSearchValue");
            if (!string.IsNullOrEmpty(search)) rows = rows.Where(e => e.Properties().Any(p => (Text(p.Value) ?? "").IndexOf(search, CI) >= 0));
            IOrderedEnumerable<JObject> ordered = null;
            foreach (var o in ((Val(req, "Ordering") ?? Val(req, "Orderings")) as JArray ?? new JArray()).OfType<JObject>())
            {
                var field = Str(o, "FieldName");
                Func<JObject, string> sel = e => FieldValues(e, field).FirstOrDefault();
                var desc = (Str(o, "Direction") ?? "").StartsWith("desc", CI);
                var cmp = Comparer<string>.Create(Cmp);
                ordered = ordered == null ? (desc ? rows.OrderByDescending(sel, cmp) : rows.OrderBy(sel, cmp))
                                          : (desc ? ordered.ThenByDescending(sel, cmp) : ordered.ThenBy(sel, cmp));
            }
            var all = (ordered ?? rows).ToList();
            int page = Math.Max(1, (int?)Num(Val(req, "PageNumber")) ?? 1), per = (int?)Num(Val(req, "NumberPerPage")) ?? 50;
            var data = per > 0 ? all.Skip((page - 1) * per).Take(per) : all;
            return new JObject { ["TotalItems"] = all.Count, ["Data"] = new JArray(data) };
        }

        public static bool Match(JObject e, JToken filters) =>
            !(filters is JArray a) || a.OfType<JObject>().All(f => MatchOne(e, f));

        static bool MatchOne(JObject e, JObject f) =>
            MatchFilter(e, f) || (Val(f, "OrFilter") is JObject or && MatchOne(e, or));

        static bool MatchFilter(JObject e, JObject f)
        {
            var opText = Str(f, "Operator") ?? "0";
            int op = int.TryParse(opText, out var n) ? n : Array.FindIndex(Operators, o => o.Equals(opText, CI));
            var values = (Val(f, "Values") as JArray)?.Select(Text).ToList() ?? new List<string>();
            var v0 = values.FirstOrDefault();
            var xs = FieldValues(e, Str(f, "FieldName"));
            bool Any(Func<string, bool> test) => xs.Any(x => x != null && test(x));
            bool In(string x) => values.Any(v => Cmp(x, v) == 0);
            bool Has(string x, string v) => v != null && x.IndexOf(v, CI) >= 0;
            switch (op)
            {
                case 0: case 2: return string.IsNullOrEmpty(v0) ? xs.All(string.IsNullOrEmpty) : Any(In);
                case 1: return Any(x => values.Any(v => Has(x, v)));
                case 3: return !Any(In);
                case 4: return xs.All(x => x == null);
                case 5: return Any(x => true);
                case 6: return !Any(x => Has(x, v0));
                case 7: return values.Count > 1 && Any(x => Cmp(x, values[0]) >= 0 && Cmp(x, values[1]) <= 0);
                case 8: return Any(x => values.Any(v => v != null && x.StartsWith(v, CI)));
                case 9: return Any(x => v0 != null && x.EndsWith(v0, CI));
                case 10: return Any(x => Cmp(x, v0) > 0);
                case 11: return Any(x => Cmp(x, v0) >= 0);
                case 12: return Any(x => Cmp(x, v0) < 0);
                case 13: return Any(x => Cmp(x, v0) <= 0);
                case 14: return Any(In);
                case 15: return values.Count > 0 && Any(x => values.Any(v => Has(x, v)));
                case 16: return !Any(x => values.Any(v => v != null && x.StartsWith(v, CI)));
                case 17: return !Any(x => v0 != null && x.EndsWith(v0, CI));
                case 18: return values.All(string.IsNullOrEmpty);
                case 19: return !values.All(string.IsNullOrEmpty);
                default: return false;
            }
        }

        /// <summary>Values at a dotted field path (case-insensitive); arrays on the way are searched element by element.</summary>
        static List<string> FieldValues(JObject e, string field)
        {
            IEnumerable<JToken> tokens = new JToken[] { e };
            foreach (var part in (field ?? "").Split('.'))
                tokens = tokens.SelectMany(t => t is JObject o ? new[] { Val(o, part) }
                    : t is JArray a ? a.OfType<JObject>().Select(c => Val(c, part)) : new JToken[] { null });
            return tokens.SelectMany(t => t is JArray a ? a.Select(Text) : new[] { Text(t) }).ToList();
        }

        static decimal? Num(JToken t) =>
            decimal.TryParse(Text(t), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : (decimal?)null;

        /// <summary>Loose comparison: as numbers, else as dates, else as text ignoring case.</summary>
        public static int Cmp(string a, string b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            if (decimal.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var da) && decimal.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out var db))
                return da.CompareTo(db);
            if (DateTime.TryParse(a, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var ta) && DateTime.TryParse(b, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var tb))
                return ta.CompareTo(tb);
            return string.Compare(a, b, CI);
        }

        #endregion
    }
}
