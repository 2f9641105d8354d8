/*
 * Stores records of one entity type in a password-protected LiteDB file per repository and turns
 * the program's field filters into LiteDB expressions. Opening is lazy: the first use of the DB
 * property builds the connection from the decoded settings keys, then replays leftover .Upsert
 * databases and .DbItem journal files, which Upsert writes when a retried save still fails. Reads
 * go through CreateQuery, which maps each FieldFilterInfo by its operator and by the reflected
 * property type, folding OrFilter chains into Or and several filters into And. Maintenance paths
 * close the connection, work on sibling files in the repository folder (RepoCopy, RepoNext,
 * UpsertNow, backups), and reopen by reading DB again.
 */
using ALDANIX.Business;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Encryption;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Enums;
using ALDANIX.Business.Interfaces;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using LiteDB;
// LiteDB 5 builds filters as BsonExpression; the driver's Query-typed filter methods keep their names.
using Query = LiteDB.BsonExpression;
using Polly;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.IO.Compression;

namespace ALDANIX.Repository.quaroMex.DatabaseDrivers
{
    /// <summary>
    /// T must derive from EntityRecord, which supplies the Key, Id, LimsKey, Stamp, IsDirty,
    /// HasPendingUpdate and CoreVersion members used below. One instance owns at most one open
    /// LiteDatabase at a time, held in _connection and reached through DB.
    /// </summary>
    internal class LiteDbDriver<T> : IUpdate, IDataDriver<T> where T : EntityRecord
    {
        /// <summary>
        /// Read from the entry assembly's informational version attribute on every access;
        /// RebuildDataFile stamps this value onto each copied record.
        /// </summary>
        public string CoreVersion => Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
        /// <summary>
        /// Cached collection handle. Null means not opened yet, so the DB getter opens it; the
        /// maintenance methods dispose _connection and set this back to null so the next DB access
        /// reopens the file.
        /// </summary>
        private ILiteCollection<T> _db;
        /// <summary>
        /// Owned by this driver: created in OpenDatabase and disposed by CloseDB, RefreshDatabase,
        /// BackupDatabase and ZipFolder.
        /// </summary>
        private LiteDatabase _connection;
        /// <summary>
        /// Built once by GetConnectionString and reused for every later open, so changes to
        /// StorageFilePath or keys after the first open are not picked up.
        /// </summary>
        private ConnectionString _connectionString;
        /// <summary>
        /// Assigned only in CheckForUpsertDbs; until then it is null and Upsert's ?. call skips its
        /// error log.
        /// </summary>
        private ILogger _logger;

        private CoreSettings Settings { get; set; }
        /// <summary>
        /// Decoded key material from Settings; GetKeys returns an empty EncKeys when
        /// Settings.EncKey is empty.
        /// </summary>
        internal EncKeys EncKEYS { get; set; }
        /// <summary>
        /// The properties of EncKEYS as a name-to-value map. It ignores case, so the lookups of
        /// "lite" and "Lite" elsewhere reach the same entry.
        /// </summary>
        public Dictionary<string, string> KEYS { get; set; }
        public string RepositoryName { get; private set; }
        public string StorageFilePath { get; private set; }
        /// <summary>
        /// Folder for this repository's data, journal and version files, joined with a backslash;
        /// with repository "Orders" it is "{CacheLocation}\Orders". It does not depend on
        /// StorageFilePath, so drivers built with an explicit file path still journal into this
        /// folder.
        /// </summary>
        public string StorageLocation => $"{Settings.CacheLocation}\\{RepositoryName}";
        public Type GetRecordType() => typeof(T);

        private LiteDbDriver()
        {

        }

        /// <summary>
        /// RepositoryName and Settings are set before StorageFilePath because StorageLocation reads
        /// both; Startup then sets them again along with the keys.
        /// </summary>
        public LiteDbDriver(string repoName, CoreSettings settings)
        {
            RepositoryName = repoName;
            Settings = settings;
            // For repository "Orders" this gives "{CacheLocation}\Orders\Orders.Repo3".
            StorageFilePath = $"{StorageLocation}\\{RepositoryName}.Repo3";
            Startup(repoName, StorageFilePath, settings);
        }

        /// <summary>
        /// Uses filePath as the data file unchanged. The other overload differs only in argument
        /// order; RebuildFile and RebuildDataFile use that one to write sibling files.
        /// </summary>
        public LiteDbDriver(string repoName, string filePath, CoreSettings settings)
        {
            Startup(repoName, filePath, settings);
        }
        public LiteDbDriver(string repoName, CoreSettings settings, string filePath)
        {
            Startup(repoName, filePath, settings);
        }

        /// <summary>
        /// Settings must be non-null here, since GetKeys reads Settings.EncKey straight away.
        /// </summary>
        private void Startup(string repoName, string filePath, CoreSettings settings)
        {
            RepositoryName = repoName;
            Settings = settings;
            StorageFilePath = filePath;

            EncKEYS = GetKeys();
            // Serialises EncKEYS and reads it back as a string map, so each public property
            // becomes one entry keyed by its JSON name.
            var tempDic = JSON.Deserialize<Dictionary<string, string>>(JSON.Serialize(EncKEYS));

            // Case-insensitive map filled from the round trip, so callers can ask for "lite" or
            // "Lite".
            KEYS = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in tempDic)
                KEYS.Add(item.Key, item.Value);
        }


        #region DB STUFF
        /// <summary>
        /// Lazily opened collection. Every query, upsert and delete goes through this getter, so
        /// the first of them pays for opening the file and replaying pending items.
        /// </summary>
        ILiteCollection<T> DB
        {
            get
            {
                if (_db == null)
                {
                    // _db must be assigned before CheckForDbItems runs: the replay calls Upsert,
                    // which reads DB again, and a still-null _db would start another open.
                    _db = OpenDatabase();
                    CheckForDbItems();
                }

                return _db;
            }
            set => _db = value;
        }

        /// <summary>
        /// Opens the database with the cached connection string and returns the collection for T,
        /// named by LiteDB's mapper.
        /// </summary>
        ILiteCollection<T> OpenDatabase()
        {
            //The ConnectionString class provides the options for opening a LiteDB database from a connection string.
            ConnectionString conn = GetConnectionString();

            _connection = new LiteDatabase(conn);
            var db = _connection.GetCollection<T>();

            // Runs one count against the collection and discards the result, so reading the file
            // happens inside the open.
            db.LongCount();

            return db;
        }

        /// <summary>
        /// Disposes the connection only; _db and _connection keep their references.
        /// </summary>
        public void CloseDB()
        {
            if (_connection != null)
                _connection.Dispose();
        }

        public Task<bool> DisconnectDatabase()
        {
            CloseDB();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Matches Key exactly as passed, without the upper-casing that Get and Delete apply.
        /// </summary>
        public bool KeyExist(string key)
        {
            if (DB.Count(LiteDB.Query.EQ("Key", key)) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the highest Key that sorts after lastKey and starts with prefix, then
        /// Settings.ClientCode, then the two-digit UTC year; it returns an empty string when none
        /// does. For prefix "P" and client code "C1" the test is Key starting with "PC1" plus those
        /// year digits.
        /// </summary>
        public string CheckLastKey(string prefix, string lastKey)
        {
            string PrefixCheck = string.Empty;
            string Prefix = string.Empty;

            // LiteDB only filters Key > lastKey; the descending sort runs in memory over every
            // match, so the first hit in the loop is the largest key.
            var data = DB.Find(LiteDB.Query.GT("Key", lastKey)).OrderByDescending(x => x.Key);

            foreach (var bm in data)
            {
                // The prefix is built on the first pass only, so an empty result never reads
                // Settings or the clock.
                if (string.IsNullOrEmpty(PrefixCheck))
                {
                    var year = DateTime.UtcNow.ToString("yy");
                    PrefixCheck = $"{prefix}{Settings.ClientCode}{year}";
                }

                if (bm.Key.StartsWith(PrefixCheck))
                {
                    Prefix = bm.Key;
                    break;
                }
            }

            return Prefix;
        }

        public IEnumerable<T> GetAll()
        {
            return DB.FindAll();
        }

        /// <summary>
        /// Zero days returns everything. Otherwise it keeps records whose Stamp is at or after now
        /// minus days, in local time; days = 7 keeps the last week.
        /// </summary>
        public IEnumerable<T> GetHot(int days)
        {
            if (days == 0)
                return GetAll();


            // A negative day count makes AddDays go back in time, so this expects a positive days
            // value.
            int daysInt = days * -1;
            var xx = DateTime.Now.AddDays(daysInt);

            var x = new List<FieldFilterInfo>();
            x.Add(FieldFilterInfo.GreaterThanOrEqualsValue("Stamp", xx));

            return QueryData(x);
        }

        public T FirstOrDefault(List<FieldFilterInfo> filters)
        {
            // The whole filter list, including OrFilter chains, is turned into a single LiteDB
            // expression, and the first match is returned or null.
            Query q = CreateQuery(filters);
            return DB.FindOne(q);
        }

        /// <summary>
        /// Returns the first Item as a JObject. Not type is returned "just the data."  This is only for viewing, no deseirilaxzation with throw an error. 
        /// </summary>
        public JObject First => JObject.FromObject(GetAll().FirstOrDefault());

        /// <summary>
        /// Returns a single item based on the query.
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public T FirstOrDefault(Expression<Func<T, bool>> predicate)
        {
            return DB.FindOne(predicate);
        }
        /// <summary>
        /// This will return the item based on the key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public T Get(string key)
        {
            // The key is upper-cased before the exact match, so this only finds records whose
            // stored Key is upper case. SetRecordId, AddToALDANIX and RebuildFile all rely on this
            // lookup.
            Query q = LiteDB.Query.EQ("Key", key.ToUpper());
            return DB.FindOne(q);
        }

        /// <summary>
        /// This will return the Client Item based upon a partial key.  The key is wrapped in &lt;&gt; when it isn't already.
        /// </summary>
        /// <param name="partialkey"></param>
        /// <returns></returns>
        public T GetByClientKey(string partialkey)
        {
            // A token not starting with "<" is wrapped in angle brackets, then lower-cased;
            // "ABC|12" becomes "<abc|12>". A token already starting with "<" is left as it is.
            var data = partialkey;
            if (!partialkey.StartsWith($"<"))
                data = $"<{partialkey}>";

            var lowerKey = data.ToLower();
            // Returns the first record whose LimsKey contains the token anywhere, not only at the
            // start.
            return DB.FindOne(x => x.LimsKey.Contains(lowerKey));
        }

        public T GetByClientKey(string clientName, string clientKey)
        {
            // Builds the same kind of token from two parts; ("ABC", "12") gives "<abc|12>".
            var key = $"<{clientName}|{clientKey}>".ToLower();
            var data = DB.FindOne(x => x.LimsKey.Contains(key));

            return data;
        }

        public IEnumerable<T> Find(Expression<Func<T, bool>> predicate, int skip = 0, int limit = int.MaxValue)
        {
            // Paging goes to LiteDB; the defaults return all matches.
            return DB.Find(predicate, skip, limit);
        }

        /// <summary>
        /// Counts and fetches with the same expression, so TotalItems equals the number of items in
        /// Data here.
        /// </summary>
        public DataResults Query(List<FieldFilterInfo> filters)
        {
            var x = new DataResults();

            var q = CreateQuery(filters);
            x.TotalItems = DB.Count(q);

            x.Data = DB.Find(q).Cast<object>().ToList();

            return x;
        }



        /// <summary>
        /// Only filters[0] is run by LiteDB; each later filter is applied in memory as a Dynamic
        /// LINQ Where over those results. The list must hold at least one filter, and the first one
        /// should be the most selective to keep the in-memory part small.
        /// </summary>
        public IEnumerable<T> QueryData(List<FieldFilterInfo> filters)
        {
            //Lets do a simple query to get our data down to a smaller size, then
            //use a normal query to pump through the rest
            var q = CreateQuery(filters[0]);
            var data = DB.Find(q);

            var ourType = GetRecordType();
            for (var i = 1; i < filters.Count; i++)
            {
                // Each pass wraps the previous sequence, so nothing is read until the caller
                // enumerates the result.
                data = data.AsQueryable().Where(filters[i].ConvertToWhereClause(ourType));
            }

            return data;
        }

        /// <summary>
        /// Paged query: TotalItems counts every match, while Data holds one page or, when
        /// PageNumber is 0, all matches.
        /// </summary>
        public DataResults Query(DataRequestFilter query)
        {
            var ret = new DataResults();
            // Page numbers start at 1; page 3 with 20 per page skips 40 records.
            var skip = (query.PageNumber - 1) * query.NumberPerPage;

            var q = CreateQuery(query.Filters);
            ret.TotalItems = DB.Count(q);

            // Starts as an all-documents query; the ordering query replaces it when orderings
            // exist, and the filter expression is then added to its Where list.
            var lq = LiteDB.Query.All();
            if (query.Ordering.Any())
                lq = CreateOrderQuery(query);
            if (query.Filters.Count > 0)
                lq.Where.Add(q);

            // With PageNumber 0 the computed skip is negative and is not used.
            if (query.PageNumber == 0)
                ret.Data = DB.Find(lq).Cast<object>().ToList();
            else
                ret.Data = DB.Find(lq, skip, query.NumberPerPage).Cast<object>().ToList();

            return ret;
        }


        /// <summary>
        /// Used when upserting info for deciding to update or insert the GUID.  This will check to see if an item already exists, and overrides the one 
        /// provided.  If it doesn't, then we want a new Id for upserting.
        /// </summary>
        /// <param name="rec"></param>
        private void SetRecordId(T rec)
        {
            //We should always return an id, but just incase, set one to be safe.
            rec.Id = Guid.Empty;


            //check and see if it exists, if so set the key
            string rKey = rec.Key;
            // A record with no key keeps the empty Id and is written as a new document.
            if (string.IsNullOrEmpty(rKey))
                return;

            // Looking up by key makes a second save of the same key overwrite the stored document
            // instead of adding a copy.
            var existingRecord = Get(rKey);
            if (existingRecord != null)
            {
                rec.Id = existingRecord.Id;
                return;
            }
        }

        /// <summary>
        /// This drives all logic to save/update records in the DB.
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public bool Upsert(T record)
        {
            // Retry runs the body up to five times on IO or LiteDB errors. Any exception that
            // still escapes, of any kind, is caught below, logged and journalled, and false is
            // returned.
            try
            {
                return this.Retry(() =>
                {
                    // Null input returns false from inside the retried body, before anything is
                    // written.
                    if (record == null)
                    {
                        return false;
                    }

                    // Only records without an Id look up an existing document by key; records that
                    // already carry an Id are upserted under that Id.
                    if (record.Id == Guid.Empty) { SetRecordId(record); }

                    //Caching's job is to tell us if we need to re-pull from the server.  We will assume this data is good.
                    record.IsDirty = false;

                    // Reading DB here can open the database, which in turn replays journal files
                    // before this record is written.
                    DB.Upsert(record);

                    return true;
                });


            }
            catch (Exception ex)
            {
                _logger?.LogError($"Error!  Upserting to the Database.\nError: {ex.Message} \nStack: {ex.ToString()}");
                // The record goes to a .DbItem file so the next open of this repository can replay
                // it through CheckForDbItems.
                SaveDBJournal(record);

                return false;
            }
        }

        /// <summary>
        /// Writes the record as "{RepositoryName}.{Key}.{new Guid}.DbItem" in StorageLocation. The
        /// random Guid keeps repeated failures for one key from overwriting each other.
        /// </summary>
        private void SaveDBJournal(T record)
        {
            //When upserting and record, if the DB save fails it will save the file.
            _ = record.Id;
            // A new Id is set first so the journalled copy carries one when it is read back.
            if (record.Id == Guid.Empty) { record.Id = Guid.NewGuid(); }
            FileCache.DumpToFile(Path.Combine(StorageLocation, $"{RepositoryName}.{record.Key}.{Guid.NewGuid().ToString()}.DbItem"), record);
        }

        /// <summary>
        /// Guard flag so a replay already in progress is not started a second time on this
        /// instance.
        /// </summary>
        private bool IsRepairing { get; set; } = false;
        /// <summary>
        /// Runs on every first open. It replays two kinds of leftovers from StorageLocation:
        /// .Upsert database files are opened and copied record by record and then deleted, and
        /// .DbItem journal files are loaded, deleted and upserted.
        /// </summary>
        private void CheckForDbItems(string currentSaveKey = "DoThemAll")
        {
            if (IsRepairing)
                return;
            IsRepairing = true;

            //Looocking for pending updates

            var updates = Directory.GetFiles(StorageLocation, "*.Upsert");
            foreach (var uFile in updates)
            {
                // Pending .Upsert files are opened with the password given here, not the one
                // derived for the main data file.
                var tempDB = new LiteDatabase(MakeConnectionString(uFile, ""));

                var collection = tempDB.GetCollection<T>();
                // Each record goes through Upsert, so one that fails again is journalled as a
                // .DbItem instead of being lost.
                foreach (var item in collection.FindAll())
                    Upsert(item);

                tempDB.Dispose();

                // The file is deleted only after its whole collection has been replayed and the
                // database disposed.
                File.Delete(uFile);
            }

            // Locker is static in a generic class, so there is one lock per record type T, shared
            // by every repository of that type in the process.
            lock (Locker)
                try
                {
                    var files = Directory.GetFiles(StorageLocation, "*.DbItem");
                    if (files.Length != 0)
                        ALDANIX.Business.Common.Logger.LogEvent($"{RepositoryName} - THERE WERE DBITEMs ({files.Length}) THAT DID NOT GET SAVE TO THE DATABASE. Those are being processed now.");

                    foreach (var item in files)
                    {
                        var item2 = FileCache.LoadFromFile<T>(item);
                        // The journal file is deleted before the upsert; if that upsert fails,
                        // Upsert writes the record to a fresh .DbItem that a later open picks up.
                        File.Delete(item);

                        //Make sure we don't attempt to save the File we are currently attempting to save.
                        //If we save it right now then the file will not get deleted.
                        if (!item.StartsWith($"{RepositoryName}.{currentSaveKey}."))
                            Upsert(item2);
                    }
                }
                catch (Exception ex)
                {
                    ALDANIX.Business.Common.Logger.LogError($"Could not proces the DbItems!  Support must be contacted!\nError: {ex.Message}\nRepo: {RepositoryName}");
                }
            IsRepairing = false;
        }


        /// <summary>
        /// Runs action under a Polly policy with four waits of 2 seconds, so up to five attempts
        /// and about 8 seconds of waiting. Only errors whose base or inner exception is exactly
        /// IOException or LiteException are retried; subclasses such as FileNotFoundException and
        /// all other errors fail at once.
        /// </summary>
        protected virtual TResult Retry<TResult>(Func<TResult> action)
        {
            bool didError = false;
            string issueNumber = "";
            try
            {
                var results = Policy
                .Handle<Exception>(i =>

                i.GetBaseException().GetType() == typeof(IOException)
                || i.GetBaseException().GetType() == typeof(LiteException)

                || i.InnerException?.GetType() == typeof(IOException)
                || i.InnerException?.GetType() == typeof(LiteException)


                )
                .WaitAndRetry(
                new[]
                {
                TimeSpan.FromSeconds(2),
                TimeSpan.FromSeconds(2),
                TimeSpan.FromSeconds(2),
                TimeSpan.FromSeconds(2)
                }, (exception, timespan,retryCount,  context) =>
                {
                    // Logs once, at the second retry, tagging the incident with the current
                    // minutes and seconds; minute 42 and second 7 give issue "4207".
                    if (retryCount == 2)
                    {
                        issueNumber = DateTime.Now.ToString("mmss");
                        ALDANIX.Business.Common.Logger.LogError($"Issue: {issueNumber}\nHaving issues updating database for {RepositoryName}.  Will try a few more times. \nError: {exception.Message}");
                        didError = true;
                    }
                }


                ).Execute(action);

                // Reached only after the action finally succeeded; this closes the incident logged
                // at the second retry.
                if (didError)
                {
                    ALDANIX.Business.Common.Logger.LogError($"Issue: {issueNumber} did resolve isself!");
                }

                return results;
            }
            catch (Exception ex)
            {
                // Any failure, retried or not, is rethrown as a plain Exception whose message
                // holds the original message and stack, prefixed with the issue number when one
                // was logged.
                var msg = string.Format("Error: {0}\nStack: {1}", ex.Message, ex.ToString());
                if (!string.IsNullOrEmpty(issueNumber))
                    msg = $"Issue: {issueNumber}\n{msg}";
                throw new Exception(msg);
            }
        }

        /// <summary>
        /// Removes every document whose Key equals the upper-cased key and returns how many were
        /// deleted. Errors are logged and reported as 0 deletions.
        /// </summary>
        public int Delete(string key)
        {
            try
            {
                var q = LiteDB.Query.EQ("Key", key.ToUpper());
                return DB.DeleteMany(q);
            }
            catch (Exception ex)
            {
                ALDANIX.Business.Common.Logger.LogError($"There was an error deleting a record!\nError: {ex.Message}\nRepository: {RepositoryName}\nKey: {key}");
                return 0;
            }
        }

        private string GetLiteKey() => KEYS["Lite"];
        #endregion
        #region"KEY STUFF"
        /// <summary>
        /// Built once and cached. It also creates StorageLocation so LiteDB can create the data
        /// file on first open.
        /// </summary>
        private ConnectionString GetConnectionString()
        {
            if (_connectionString == null)
            {
                GetKeys();

                if (!Directory.Exists(StorageLocation))
                    Directory.CreateDirectory(StorageLocation);

                // The file password comes from the decoded "lite" key mixed with RepositoryName,
                // so the same key opens different repositories with different passwords.
                var pw = GetPW(KEYS["lite"]);
                _connectionString = new ConnectionString($"Filename=\"{StorageFilePath}\";Password=\"{pw}\"");
                // Direct mode has this LiteDatabase open the data file itself for its whole
                // lifetime, rather than per operation as Shared mode does.
                _connectionString.Connection = ConnectionType.Direct;

            }
            return _connectionString;
        }

        /// <summary>
        /// Same password derivation as GetConnectionString, for any file path, and not cached.
        /// </summary>
        private ConnectionString MakeConnectionString(string filePath)
        {
            GetKeys();
            var pw = GetPW(KEYS["lite"]);
            var conStr = new ConnectionString($"Filename=\"{filePath}\";Password=\"{pw}\"");
            conStr.Connection = ConnectionType.Direct;

            return conStr;
        }
        /// <summary>
        /// Opens a file with the exact password given; CheckForDbItems uses it for .Upsert files.
        /// </summary>
        private ConnectionString MakeConnectionString(string filePath, string password)
        {
            var conStr = new ConnectionString($"Filename=\"{filePath}\";Password=\"{password}\"");
            conStr.Connection = ConnectionType.Direct;

            return conStr;
        }

        /// <summary>
        /// Interleaves the longer of the key and RepositoryName with the shorter, one character
        /// from each, for the first RepositoryName.Length - 1 positions, then appends the rest of
        /// the longer string. For key "ABCD" and repository "xyz" the limit is 2, giving "AxByCD".
        /// A null or empty key gives an empty password.
        /// </summary>
        private string GetPW(string lite)
        {
            if (string.IsNullOrEmpty(lite))
                return "";

            var pw = "";
            var biggerString = lite;
            var smalString = RepositoryName;
            // When the key is shorter than the repository name the roles swap, so the repository
            // name supplies the outer characters.
            if (lite.Length < RepositoryName.Length)
            {
                smalString = lite;
                biggerString = RepositoryName;
            }

            int counter = 0;
            foreach (var c in biggerString)
            {
                pw += c.ToString();
                // The limit is set by RepositoryName's length whichever string is shorter, so the
                // count of mixed-in characters depends only on the repository name.
                if (counter < RepositoryName.Length - 1)
                {
                    pw += smalString[counter].ToString();
                    counter++;
                }
            }


            return pw;

        }

        /// <summary>
        /// Both settings values are passed through TK5Cryptography.DecodeString, and the results
        /// are read as Base64 for the byte key and IV. The decoded key string itself is kept as
        /// Lite, which feeds the file password.
        /// </summary>
        private EncKeys GetKeys()
        {
            // With no EncKey configured every key stays at its default, and GetPW then yields an
            // empty password.
            if (string.IsNullOrEmpty(Settings.EncKey))
                return new EncKeys();

            var lite = TK5Cryptography.DecodeString(Settings.EncKey);
            var iv = TK5Cryptography.DecodeString(Settings.IV);

            return new EncKeys()
            {
                ByteKey = Convert.FromBase64String(lite),
                IV = Convert.FromBase64String(iv),
                Lite = lite

            };
        }
        #endregion
        #region"INDEXES"
        /// <summary>
        /// Creates the index if missing. Any failure, for example a unique index over duplicate
        /// values, triggers RebuildFile instead of surfacing an error.
        /// </summary>
        public void AddIndex(string field, bool isUnique)
        {
            try
            {
                DB.EnsureIndex(field, isUnique);
            }
            catch (Exception) { RebuildFile(); }
        }

        /// <summary>
        /// Copies every record into a sibling "RepoNext" file through a second driver. The current
        /// file and connection stay as they are.
        /// </summary>
        private void RebuildFile()
        {
            var newFile = Path.ChangeExtension(StorageFilePath, "RepoNext");
            // The second driver shares RepositoryName and StorageLocation, so its first Upsert
            // opens its file and replays this repository's pending .Upsert and .DbItem files into
            // the new file.
            var tempDriver = new LiteDbDriver<T>(RepositoryName, Settings, newFile);

            foreach (var item in GetAll())
            {
                // Clearing Id makes each copy go through SetRecordId, which looks up the key in
                // the new file and writes a new document when none is found.
                item.Id = Guid.Empty;
                tempDriver.Upsert(item);
            }
        }

        public void DropIndex(string field) => DB.DropIndex(field);

        #endregion

        #region"QUERIES"
        /// <summary>
        /// No filters, or an empty list, counts the whole collection; otherwise the filters are
        /// combined as in CreateQuery.
        /// </summary>
        public int Count(List<FieldFilterInfo> filters = null)
        {
            if (filters != null && filters.Any())
            {
                var q = CreateQuery(filters);
                return DB.Count(q);
            }
            else
                return DB.Count();
        }

        /// <summary>
        /// Builds one LiteDB query per ordering, using the model's real property name ("stamp"
        /// becomes "Stamp"). Directions other than ASC or DESC, in any case, add nothing.
        /// </summary>
        private LiteDB.Query CreateOrderQuery(DataRequestFilter query)
        {
            if (!query.Ordering.Any())
                return null;

            var qs = new List<LiteDB.Query>();
            if (query.Ordering.Any())
                foreach (var order in query.Ordering)
                {
                    var propInfo = GetFieldPropertyInfo(order.FieldName);
                    switch (order.Direction.ToUpper())
                    {
                        case "DESC":
                            qs.Add(LiteDB.Query.All(propInfo.Name, LiteDB.Query.Descending));
                            break;
                        case "ASC":
                            qs.Add(LiteDB.Query.All(propInfo.Name, LiteDB.Query.Ascending));
                            break;
                    }
                }
            // The first ordering leads, as the And of the orderings did.
            return qs[0];
        }

        /// <summary>
        /// Each filter becomes one expression; a filter with an OrFilter chain becomes one Or, and
        /// all of them are joined with And. Filters A(or B or C) and D give And(Or(A, B, C), D).
        /// </summary>
        private Query CreateQuery(List<FieldFilterInfo> filters)
        {

            var qs = new List<Query>();
            foreach (var filter in filters)
            {
                var localQ = CreateQuery(filter);

                //we need to account for the or statment in the filters
                if (filter.OrFilter != null)
                {
                    // The head filter and every link of its OrFilter chain are collected into one
                    // Or, walking the chain until OrFilter is null.
                    var ors = new List<Query>();
                    ors.Add(localQ);

                    var nextFilter = filter;
                    while (true)
                    {
                        if (nextFilter.OrFilter == null)
                            break;

                        ors.Add(CreateQuery(nextFilter.OrFilter));
                        nextFilter = nextFilter.OrFilter;
                    }

                    qs.Add(LiteDB.Query.Or(ors.ToArray()));
                }
                else
                {
                    qs.Add(localQ);
                }
            }

            //if we didn't get any queries we will bring back ALL (every _id, ascending)
            if (qs.Count == 0)
                return LiteDB.Query.GTE("_id", BsonValue.MinValue);

            // A single expression is returned as is, since And needs more than one operand.
            if (qs.Count == 1)
                return qs[0];
            else
                return LiteDB.Query.And(qs.ToArray());
        }

        /// <summary>
        /// Maps one filter to an expression. Single-value operators use Values[0], Between uses
        /// Values[0] and Values[1], and an operator not listed returns null.
        /// </summary>
        private Query CreateQuery(FieldFilterInfo filter)
        {
            var filterValues = filter.Values;
            var filterComparer = filter.Operator;
            var filterName = filter.FieldName;

            // Upper-cases the first letter to match the model's property names: "stamp" becomes
            // "Stamp".
            if (!Char.IsUpper(filterName[0]))
                filterName = filterName[0].ToString().ToUpper() + filterName.Substring(1);

            switch ((FilterOperator)filterComparer)
            {
                case FilterOperator.Contains:
                    return LiteDB.Query.Contains(filterName, filterValues[0].ToString());
                case FilterOperator.Equals:
                    return CreateEqualsClause(filterName, filterValues);
                case FilterOperator.NotEqual:
                    return CreateNotEqualsClause(filterName, filterValues);
                case FilterOperator.IsNull:
                    return LiteDB.Query.EQ(filterName, null);
                case FilterOperator.IsNotNull:
                    return LiteDB.Query.Not(filterName, null);
                case FilterOperator.DoesNotContain:
                    return CreateNotContainsClause(filterName, filterValues);
                case FilterOperator.Between:
                    return CreateBetweenClause(filterName, filterValues[0].ToString(), filterValues[1].ToString());
                case FilterOperator.StartWith:
                    return CreateStartsWithClause(filterName, filterValues[0].ToString());
                case FilterOperator.EndWith:
                    return CreateEndsWithClause(filterName, filterValues[0].ToString());
                case FilterOperator.Greater:
                    return CreateGreaterClause(filterName, filterValues[0].ToString());
                case FilterOperator.GreaterEquals:
                    return CreateGreaterEqualClause(filterName, filterValues[0].ToString());
                case FilterOperator.Less:
                    return CreateLessClause(filterName, filterValues[0].ToString());
                case FilterOperator.LessEquals:
                    return CreateLessEqualClause(filterName, filterValues[0].ToString());
                case FilterOperator.Includes:
                    return CreateIncludesClause(filterName, filterValues);
                case FilterOperator.IncludesString:
                    return CreateIncludesStringClause(filterName, filterValues);
                default:
                    return null;

            }
        }

        /// <summary>
        /// Several values become an In over all of them. A single value is compared as a date when
        /// the property is DateTime or DateTime?, and as text otherwise; an unparsable date returns
        /// null.
        /// </summary>
        private Query CreateEqualsClause(string field, List<object> values)
        {
            if (values.Count > 1)
            {
                return LiteDB.Query.In(field, new BsonArray(values.Select(x => new BsonValue(x))));
            }

            // Compares against the Type.ToString() text, which for DateTime? is
            // "System.Nullable`1[System.DateTime]".
            var fieldType = GetFieldPropertyInfo(field).PropertyType.ToString();
            switch (fieldType)
            {
                case "System.Nullable`1[System.DateTime]":

                    if (!DateTime.TryParse(values[0].ToString(), out DateTime newValueNullableDate))
                        return null;

                    return LiteDB.Query.EQ(field, newValueNullableDate);

                case "System.DateTime":
                    if (!DateTime.TryParse(values[0].ToString(), out DateTime newValueDate))
                        return null;

                    return LiteDB.Query.EQ(field, newValueDate);

            }
            // Every other property type is compared with the value's ToString() text, so values
            // [5] give EQ(field, "5").
            var val = values[0].ToString();

            return LiteDB.Query.EQ(field, val);
        }

        /// <summary>
        /// Looks up the property but builds the same LIKE-style match that the Contains operator
        /// builds directly.
        /// </summary>
        private Query CreateContainsClause(string field, string value)
        {
            var propInfo = GetFieldPropertyInfo(field);

            return LiteDB.Query.Contains(field, value);
        }


        /// <summary>
        /// One not-equal expression per value, joined with And, so the record must differ from
        /// every value: ["A", "B"] gives field != "A" AND field != "B". Values that fail to parse
        /// for a date property are dropped.
        /// </summary>
        private Query CreateNotEqualsClause(string field, List<object> values)
        {
            var propInfo = GetFieldPropertyInfo(field);
            var qs = new List<Query>();
            foreach (var value in values)
            {
                var fieldType = propInfo.PropertyType.ToString();
                switch (fieldType)
                {
                    case "System.Nullable`1[System.DateTime]":
                        if (!DateTime.TryParse(value.ToString(), out DateTime newValueNullableDate))
                            continue;

                        qs.Add(LiteDB.Query.Not(field, newValueNullableDate));
                        break;

                    case "System.DateTime":
                        if (!DateTime.TryParse(value.ToString(), out DateTime newValueDate))
                            continue;

                        qs.Add(LiteDB.Query.Not(field, newValueDate));
                        break;

                    default:
                        qs.Add(LiteDB.Query.Not(field, value.ToString()));
                        break;
                }
            }

            if (qs.Count == 1)
                return qs[0];
            else
                return LiteDB.Query.And(qs.ToArray());
        }

        /// <summary>
        /// For text fields each value becomes "(contains-expression) = false", built from the
        /// source text of LiteDB's Contains expression. Date properties fall back to not-equal, as
        /// in CreateNotEqualsClause. All parts are joined with And.
        /// </summary>
        private Query CreateNotContainsClause(string field, List<object> values)
        {
            var propInfo = GetFieldPropertyInfo(field);
            var qs = new List<Query>();
            foreach (var value in values)
            {
                var fieldType = propInfo.PropertyType.ToString();
                switch (fieldType)
                {
                    case "System.Nullable`1[System.DateTime]":
                        if (!DateTime.TryParse(value.ToString(), out DateTime newValueNullableDate))
                            continue;

                        qs.Add(LiteDB.Query.Not(field, newValueNullableDate));
                        break;

                    case "System.DateTime":
                        if (!DateTime.TryParse(value.ToString(), out DateTime newValueDate))
                            continue;

                        qs.Add(LiteDB.Query.Not(field, newValueDate));
                        break;

                    default:
                        qs.Add(BsonExpression.Create($"({LiteDB.Query.Contains(field, value.ToString()).Source}) = false"));
                        break;
                }
            }

            if (qs.Count == 1)
                return qs[0];
            else
                return LiteDB.Query.And(qs.ToArray());
        }

        /// <summary>
        /// Range test between the two values. Date properties use parsed dates when both sides
        /// parse and fall back to the raw text when either fails; other types compare as text.
        /// </summary>
        private Query CreateBetweenClause(string field, string valueLeft, string valueRight)
        {
            var fieldType = GetFieldPropertyInfo(field).PropertyType.ToString();
            switch (fieldType)
            {
                case "System.Nullable`1[System.DateTime]":
                    if (DateTime.TryParse(valueLeft.ToString(), out DateTime newValueNullableLeft) && (DateTime.TryParse(valueRight.ToString(), out DateTime newValueNullableRight)))
                        return LiteDB.Query.Between(field, new BsonValue(newValueNullableLeft), new BsonValue(newValueNullableRight));
                    break;

                case "System.DateTime":
                    if (DateTime.TryParse(valueLeft.ToString(), out DateTime newValueLeft) && (DateTime.TryParse(valueRight.ToString(), out DateTime newValueRight)))
                        return LiteDB.Query.Between(field, new BsonValue(newValueLeft), new BsonValue(newValueRight));
                    break;

                default:
                    return LiteDB.Query.Between(field, valueLeft, valueRight);
            }

            // Reached only when a date property's bounds did not both parse, so the range is
            // compared as strings.
            return LiteDB.Query.Between(field, valueLeft, valueRight);
        }

        /// <summary>
        /// Prefix match through LiteDB's StartsWith on the raw value.
        /// </summary>
        private Query CreateStartsWithClause(string field, string value)
        {
            var propInfo = GetFieldPropertyInfo(field);
            return LiteDB.Query.StartsWith(field, value);
        }


        private Query CreateEndsWithClause(string field, string value)
        {
            var propInfo = GetFieldPropertyInfo(field);
            // Passes "%" plus the value as parameter @0 to LIKE, so "son" matches any text ending
            // in "son"; % or _ inside the value also act as wildcards.
            return BsonExpression.Create($"{field} LIKE @0", "%" + value);
        }

        /// <summary>
        /// Strict greater-than. Date properties compare as dates when the value parses and as text
        /// otherwise; every other property type compares against the value as a string.
        /// </summary>
        private Query CreateGreaterClause(string field, string value)
        {
            var fieldType = GetFieldPropertyInfo(field).PropertyType.ToString();
            switch (fieldType)
            {
                case "System.Nullable`1[System.DateTime]":
                    if (DateTime.TryParse(value.ToString(), out DateTime newValueNullable))
                        return LiteDB.Query.GT(field, new BsonValue(newValueNullable));
                    break;

                case "System.DateTime":
                    if (DateTime.TryParse(value.ToString(), out DateTime newValue))
                        return LiteDB.Query.GT(field, new BsonValue(newValue));
                    break;

                default:
                    return LiteDB.Query.GT(field, new BsonValue(value));
            }
            return LiteDB.Query.GT(field, new BsonValue(value));
        }

        /// <summary>
        /// Same type handling as CreateGreaterClause, with greater-or-equal; GetHot reaches this
        /// through QueryData with a Stamp filter.
        /// </summary>
        private Query CreateGreaterEqualClause(string field, string value)
        {
            var fieldType = GetFieldPropertyInfo(field).PropertyType.ToString();
            switch (fieldType)
            {
                case "System.Nullable`1[System.DateTime]":
                    if (DateTime.TryParse(value.ToString(), out DateTime newValueNullable))
                        return LiteDB.Query.GTE(field, new BsonValue(newValueNullable));
                    break;

                case "System.DateTime":
                    if (DateTime.TryParse(value.ToString(), out DateTime newValue))
                        return LiteDB.Query.GTE(field, new BsonValue(newValue));
                    break;

                default:
                    return LiteDB.Query.GTE(field, new BsonValue(value));
            }

            return LiteDB.Query.GTE(field, new BsonValue(value));
        }


        /// <summary>
        /// Same type handling as CreateGreaterClause, with less-than.
        /// </summary>
        private Query CreateLessClause(string field, string value)
        {
            var fieldType = GetFieldPropertyInfo(field).PropertyType.ToString();
            switch (fieldType)
            {
                case "System.Nullable`1[System.DateTime]":
                    if (DateTime.TryParse(value.ToString(), out DateTime newValueNullable))
                        return LiteDB.Query.LT(field, new BsonValue(newValueNullable));
                    break;

                case "System.DateTime":
                    if (DateTime.TryParse(value.ToString(), out DateTime newValue))
                        return LiteDB.Query.LT(field, new BsonValue(newValue));
                    break;

                default:
                    return LiteDB.Query.LT(field, new BsonValue(value));
            }

            return LiteDB.Query.LT(field, new BsonValue(value));

        }

        /// <summary>
        /// Same type handling as CreateGreaterClause, with less-or-equal.
        /// </summary>
        private Query CreateLessEqualClause(string field, string value)
        {
            var fieldType = GetFieldPropertyInfo(field).PropertyType.ToString();
            switch (fieldType)
            {
                case "System.Nullable`1[System.DateTime]":
                    if (DateTime.TryParse(value.ToString(), out DateTime newValueNullable))
                        return LiteDB.Query.LTE(field, new BsonValue(newValueNullable));
                    break;

                case "System.DateTime":
                    if (DateTime.TryParse(value.ToString(), out DateTime newValue))
                        return LiteDB.Query.LTE(field, new BsonValue(newValue));
                    break;

                default:
                    return LiteDB.Query.LTE(field, new BsonValue(value));
            }

            return LiteDB.Query.LTE(field, new BsonValue(value));
        }

        /// <summary>
        /// In over all values, each converted with its own CLR type, unlike CreateEqualsClause,
        /// which compares a single value as text.
        /// </summary>
        private Query CreateIncludesClause(string field, List<object> values)
        {
            var bsonvalues = new List<BsonValue>();
            values.ForEach(x => bsonvalues.Add(new BsonValue(x)));

            return LiteDB.Query.In(field, bsonvalues.ToArray());
        }

        /// <summary>
        /// Builds exactly the same In expression as CreateIncludesClause.
        /// </summary>
        private Query CreateIncludesStringClause(string field, List<object> values)
        {
            return CreateIncludesClause(field, values);
        }

        /// <summary>
        /// Resolves a dotted path such as "Customer.Name" one part at a time, ignoring case,
        /// starting from T. It returns the last property matched, or null when even the first part
        /// matches nothing.
        /// </summary>
        private PropertyInfo GetFieldPropertyInfo(string fieldName)
        {
            var fieldParts = fieldName.Split(new[] { '.' }, StringSplitOptions.None);

            PropertyInfo ret = null;

            var type = GetRecordType();
            foreach (var fieldExt in fieldParts)
            {
                foreach (var prop in type.GetProperties())
                {
                    if (prop.Name.ToUpper() == fieldExt.ToUpper())
                    {
                        ret = prop;
                        // For generic property types such as Nullable<T> or List<T> the walk
                        // continues into the first type argument, so "Items.Name" looks up Name on
                        // the list's element type.
                        if (prop.PropertyType.IsGenericType)
                        {
                            type = prop.PropertyType.GetGenericArguments()[0];
                            break;
                        }
                        else
                        {
                            type = prop.PropertyType;
                            break;
                        }

                    }
                }
            }



            return ret;
        }
        #endregion

        #region "NEW ITEM"
        /// <summary>
        /// Current time in UTC.
        /// </summary>
        public DateTime GetStamp() => DateTime.Now.ToUniversalTime();

        /// <summary>
        /// Uses a public method named DefaultNewItem on T when one exists; otherwise, or when it
        /// returns null, it calls T's public parameterless constructor, which must then exist.
        /// </summary>
        public T GetNewItem()
        {
            T item = null;
            item = default(T);
            var func = typeof(T).GetMethod("DefaultNewItem");
            if (func != null)
                item = (T)func.Invoke(this, null);

            if (item == null)
                return (T)typeof(T).GetConstructor(new Type[] { }).Invoke(new object[] { });


            return item;
        }

        #endregion

        #region "PENDING UPDATE INDEX"
        // LiteDB 5 lists a collection's indexes in the $indexes system collection.
        private IEnumerable<BsonDocument> GetDbIndexes()
        {
            // Reading DB first makes sure the lazy getter has opened _connection before it is
            // used.
            var name = DB.Name;
            return _connection.GetCollection("$indexes").Find(LiteDB.Query.EQ("collection", name)).ToList();
        }

        /// <summary>
        /// Maps each index's field to whether it is unique, including the built-in _id index.
        /// </summary>
        public Dictionary<string, bool> GetIndexes()
        {
            var ret = new Dictionary<string, bool>();

            var indexes = GetDbIndexes();
            foreach (var item in indexes)
            {
                // Index expressions are stored as paths such as "$.Key"; dropping the first two
                // characters leaves "Key".
                var field = item["expression"].AsString.Substring(2);
                var unique = item["unique"].AsBoolean;

                ret.Add(field, unique);
            }

            return ret;
        }

        /// <summary>
        /// True when a fresh T serialises a property name that the saved VersionInfo file does not
        /// list; properties removed from the model do not count. Without the file the list in a new
        /// DataVersionInfo is used.
        /// </summary>
        public bool NeedsUpdated()
        {
            //So an item has a CreationDate of 2-27-2015 and we are going to call it version 4.2.  We would want to have
            //a Dictionary/something else holding versions and at what date a change was made.  Then when we check it here
            //it will check and see what the highest version is for anything past 2-27-2015.

            //deafult this to the latest version, it will update if needed.
            var dVer = new DataVersionInfo();

            var fileName = $"{RepositoryName}.VersionInfo";
            var aFile = Path.Combine(StorageLocation, $"{fileName}");

            if (File.Exists(aFile))
                dVer = FileCache.LoadFromFile<DataVersionInfo>(aFile);

            var item = GetNewItem();

            var jsonItem = JObject.FromObject(item);
            foreach (var vals in jsonItem)
            {
                var name = vals.Key;
                // Stops at the first missing name.
                if (!dVer.PropertyNames.Contains(name))
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Copies every record into a "RepoCopy" sibling file under the current model and returns
        /// that file's path; the live file is left as it is. Indexes are recreated first, and
        /// progress is logged after 5 minutes and then every 3.
        /// </summary>
        public string RebuildDataFile(ILogger log)
        {
            var version = CoreVersion;
            log.LogEvent($"{RepositoryName} - Updating data to version {version}.");

            //inorder to pump the data over to a new file, we will need to pump them over
            //into a second file, copy them all over making sure they conform to the newModel.

            var backupFile = Path.ChangeExtension(StorageFilePath, $"RepoCopy"); ;
            // Any copy left from an earlier run is deleted so the new file starts empty.
            if (File.Exists(backupFile))
                File.Delete(backupFile);

            // The copy driver shares this repository's folder, so its first open also replays
            // pending .Upsert and .DbItem files into the copy.
            var tempDb = new LiteDbDriver<T>(RepositoryName, Settings, backupFile);

            //make sure we are moving all the indexes over to the new file.
            var indexes = GetDbIndexes();
            foreach (var item in indexes)
            {
                var field = item["expression"].AsString.Substring(2);
                var unique = item["unique"].AsBoolean;

                tempDb.AddIndex(field, unique);
            }

            var counter = 0;
            var logDate = DateTime.Now.AddMinutes(5);

            //This is where we move them to the new file.
            foreach (var item in GetAll())
            {
                //We don't want to move the item as is, we are going to read it in via Json, this way if we are missing properties we will get the default as needed.
                var newItem = JObject.FromObject(item).ToObject<T>();

                // Each record is read back through JSON, so properties the stored data lacks get
                // the model's defaults. The cleared Id makes it a new document in the copy.
                newItem.Id = Guid.Empty;
                newItem.CoreVersion = version;
                newItem.IsDirty = false;
                newItem.HasPendingUpdate = false;
                tempDb.Upsert(newItem);
                counter++;

                // The progress check runs only when a record is copied.
                if (DateTime.Now > logDate)
                {
                    log.LogEvent($"{RepositoryName} - Still Working, have done {counter} so far.");
                    logDate = DateTime.Now.AddMinutes(3);
                }
            }
            tempDb.CloseDB();

            log.LogEvent($"{RepositoryName} - Completed building new file.  We have {counter} records.");
            // The caller receives the path and decides what to do with the copy.
            return backupFile;
        }

        /// <summary>
        /// Rewrites every record in place with a fixed CoreVersion, logging to the console about
        /// once a minute, then saves the current property list with WriteVersionFile.
        /// </summary>
        public string RefreshModels()
        {
            Console.WriteLine($"Refresh Started for {RepositoryName}.");
            var logDate = DateTime.Now.AddMinutes(1);
            var counter = 0;
            foreach (var item in GetAll())
            {
                item.CoreVersion = "8.2";
                // These records already carry an Id, so Upsert overwrites them without a key
                // lookup.
                Upsert(item);
                counter++;
                if (logDate < DateTime.Now)
                {
                    Console.WriteLine($"Still refreshing {RepositoryName} have done {counter} so far.");
                    logDate = DateTime.Now.AddMinutes(1);
                }
            }
            Console.WriteLine($"Refresh Completed for {RepositoryName}.");
            WriteVersionFile();
            return "Done";

        }

        /// <summary>
        /// Records the property names of a fresh T, Settings.CoreVersion and the local time in
        /// "{RepositoryName}.VersionInfo", replacing any earlier file; NeedsUpdated compares
        /// against this list.
        /// </summary>
        public bool WriteVersionFile()
        {
            var version = Settings.CoreVersion;
            var dVer = new DataVersionInfo();

            var fileName = $"{RepositoryName}.VersionInfo";
            var aFile = Path.Combine(StorageLocation, $"{fileName}");

            var item = GetNewItem();

            var jsonItem = JObject.FromObject(item);
            foreach (var vals in jsonItem)
            {
                var name = vals.Key;
                dVer.PropertyNames.Add(name);
            }


            dVer.CoreVersion = version;
            dVer.Stamp = DateTime.Now;


            FileCache.DumpToFile(aFile, dVer);

            return true;
        }
        #endregion

        #region "UPDATE EXISTING DATA"

        //"UPSERTNOW" files are files that a call to RefreshDatabaswe() put there.  We save the old file with that extenstions while we 
        //get the new file online.  Some records will be there sooner then others a couplpe problems happen.
        //  A. Alot of records are SAVED EXACTLY after the new file is created.d
        //  B. Sometimes records are called for from remote systems and with the file being removed in step A. we
        //  will get an error meaning the system are going to give a ZERO balnace.  The data is still somewhere on the file system.  Still experimental.
        //This is experimental
        private void CheckForUpsertDbs()
        {

            // Returns early when there are no files, so the logger is only created when there is
            // work.
            var files = Directory.GetFiles(StorageLocation, "*.UpsertNow");
            if (files.Count() == 0)
                return;

            // From here on Upsert's error logging also goes to this logger.
            _logger = new SlackLogger(Settings.SlackSettings);


            foreach (var file in files)
            {
                var uFile = file;
                var res = new answerInfo();
                var collName = String.Empty;
                LiteDatabase fileDB = null;
                try
                {

                    //The file name was saved as "{RepoName}.20200707.UpsertNow" where 20200707 is the 
                    //RefreshDatabase() date run off.  We will parse that date and send it into our 
                    // AddToALDANIX() method.
                    var nextdate = DateTime.MinValue;
                    // The date is the second-to-last dot-separated part, so a name
                    // "{Repo}.yyyyMMdd.UpsertNow" yields that date even if the repository name
                    // contains dots. A name with only two parts keeps DateTime.MinValue, and every
                    // record then passes the date check.
                    var fileParts = Path.GetFileName(uFile).Split(new[] { '.' }, StringSplitOptions.None);
                    var dateIndex = fileParts.Length - 2;
                    if (dateIndex != 0)
                        nextdate = DateTime.ParseExact(fileParts[dateIndex], "yyyyMMdd", new CultureInfo("en-US"));

                    // The UpsertNow file is the old data file renamed, so it opens with the same
                    // derived password.
                    var pw = GetPW(KEYS["lite"]);
                    fileDB = new LiteDatabase(new ConnectionString($"Filename=\"{uFile}\";Password=\"{pw}\"") { Connection = ConnectionType.Direct });
                    // The collection name comes from the typed collection, then the data is read
                    // as raw BSON documents so records that no longer fit T can still be converted
                    // one by one.
                    collName = fileDB.GetCollection<T>().Name;
                    var data = fileDB.GetCollection(collName).FindAll();

                    _logger.LogEvent($"Started Data Migration for {collName}");
                    res = AddToALDANIX(collName, nextdate, data);
                }
                catch (Exception ex)
                {
                    //We need to log the error and not delete this file.
                    var errMsg = $"There was an error in the data migration:\nFile: {uFile}\nError: {ex}";
                    _logger.LogError(errMsg);
                }

                // The file is released whether the migration worked or not, so the rename below
                // can move it.
                fileDB?.Dispose();
                fileDB = null;

                //now with all that done, we need to rename the file by add {.done} and a counter if it exists, so that the file doesn't get process again.
                var replaceFile = Path.ChangeExtension(uFile, "done");
                // The file is renamed in every case, failed or not: "{Repo}.yyyyMMdd.UpsertNow"
                // becomes "{Repo}.yyyyMMdd.done", then "...done(1)", "...done(2)" when those
                // exist.
                var counter = 0;
                var saveFile = replaceFile;
                while (File.Exists(saveFile))
                {
                    counter++;
                    saveFile = $"{replaceFile}({counter})";
                }

                File.Move(uFile, saveFile);
                _logger.LogEvent($"COMPLETED Data Migration for {collName} file {uFile}.  There were {res.Good} and {res.Bad} bad one.");
            }
        }

        /// <summary>
        /// Tally of records copied (Good) and records that failed (Bad) in one migration.
        /// </summary>
        public class answerInfo
        {
            public int Good { get; set; }
            public int Bad { get; set; }
        }
        /// <summary>
        /// Copies raw documents into this repository. It skips keys starting with "DRAFT", keys
        /// already present and records stamped before fromDate; the rest are rebuilt as T and
        /// upserted, and the counts are returned.
        /// </summary>
        public answerInfo AddToALDANIX(string collectionName, DateTime fromDate, IEnumerable<BsonDocument> records)
        {
            var ret = new answerInfo();

            var logDate = DateTime.Now.AddMinutes(5);
            var counter = 0;
            var failCounter = 0;
            foreach (var doc in records)
            {
                var dic = ConvertDocumentToDictionary(doc);
                // The dictionary ignores case, so a stored "Key" field is found under "key".
                var checkKey = dic["key"].ToString();
                if (checkKey.StartsWith("DRAFT"))
                    continue;

                try
                {
                    // Reading DB here opens the live file; after RefreshDatabase that is a new,
                    // empty file at the old path.
                    var currentRecKey = Get(checkKey);
                    if (currentRecKey != null)
                        continue;

                    //check and skip, we only need files from the day it was move to the DatabaseRefresh file OR after wards
                    var recDate = Convert.ToDateTime(dic["stamp"]);
                    // fromDate is midnight of the UpsertNow date, so records stamped earlier than
                    // that day are left behind.
                    if (recDate < fromDate)
                        continue;

                    // Because the dictionary ignores case, the first Remove already covers any
                    // casing of "id"; "_id" is a separate name. With no id, Upsert looks up by key
                    // and writes a new document.
                    dic.Remove("id");
                    dic.Remove("_id");
                    dic.Remove("Id");
                    var tempJson = JSON.Serialize(dic);

                    // The JSON round trip uses SerializerSettingsWithError, so a property that
                    // fails to convert is logged and skipped rather than failing the whole record.
                    var rec = DeserializeRec(SerializeRec(dic));
                    if (rec == null)
                    {
                        _logger.LogError($"....ERROR: This item did not Serialize to Object Correctly {checkKey}.\nReason: NoneGiving");
                        failCounter++;
                        continue;
                    }

                    // A false result counts as a failure; by then Upsert has already journalled
                    // the record as a .DbItem.
                    var added = Upsert(rec);
                    if (added)
                        counter++;
                    else
                    {
                        _logger.LogError($"....ERROR: This item did not transfer {checkKey}.\nReason: NoneGiving");
                        failCounter++;
                    }

                    if (logDate < DateTime.Now)
                    {
                        logDate = DateTime.Now.AddMinutes(5);
                        _logger.LogEvent($"....Working {collectionName} have done {counter} so far.");
                    }
                }
                catch (Exception ex)
                {
                    failCounter++;
                    _logger.LogError($"....ERROR: This item did not transfer {checkKey}.\nError: {ex.Message}");
                }
            }
            return new answerInfo() { Bad = failCounter, Good = counter };
        }

        private T DeserializeRec(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, SerializerSettingsWithError);
        }

        private string SerializeRec(object objToSerialize)
        {
            return JsonConvert.SerializeObject(objToSerialize, SerializerSettingsWithError);
        }

        /// <summary>
        /// Builds new settings on each access: camel-case names, ISO dates, round-trip
        /// DateTimeKind, ignored reference loops, and the error handler below.
        /// </summary>
        JsonSerializerSettings SerializerSettingsWithError
        {
            get
            {
                return new JsonSerializerSettings()
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Formatting = Formatting.Indented,
                    DateFormatHandling = DateFormatHandling.IsoDateFormat,
                    DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    Error = new EventHandler<Newtonsoft.Json.Serialization.ErrorEventArgs>(HandleDeserializationError)
                };
            }
        }

        private void HandleDeserializationError(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs errorArgs)
        {
            var errorMsg = $"Error with JSON serialzation!\nError: {errorArgs.ErrorContext.Error.Message}\nPropertyMember: {errorArgs.ErrorContext.Member}";

            if (ALDANIX.Business.Common.Logger != null)
                ALDANIX.Business.Common.Logger.LogError(errorMsg);

            // Marking the error handled lets Json.NET skip the failing member and go on with the
            // rest of the object.
            errorArgs.ErrorContext.Handled = true;
        }

        /// <summary>
        /// Converts a BSON document into a case-insensitive dictionary, recursing into nested
        /// documents and arrays so the result holds only plain CLR values, dictionaries and lists.
        /// </summary>
        public Dictionary<string, object> ConvertDocumentToDictionary(BsonDocument doc)
        {
            Dictionary<string, object> retVal = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var key in doc.Keys)
            {
                BsonValue val = doc[key];
                object data = null;
                if (val.IsDocument)
                {
                    data = ConvertDocumentToDictionary(val.AsDocument);
                }
                else if (val.IsArray)
                {
                    data = ConvertBsonToList(val);
                }
                else
                {
                    // RawValue is the underlying CLR value, for example a DateTime for a BSON
                    // date.
                    data = val.RawValue;
                }
                retVal.Add(key, data);
            }

            return retVal;
        }

        /// <summary>
        /// Same conversion as ConvertDocumentToDictionary, element by element, for a BSON array.
        /// </summary>
        private List<object> ConvertBsonToList(BsonValue bson)
        {
            var theList = new List<object>();

            object data = null;
            foreach (BsonValue val in bson.AsArray)
            {
                if (val.IsDocument)
                    data = ConvertDocumentToDictionary(val.AsDocument);
                else if (val.IsArray)
                    data = ConvertBsonToList(val);
                else
                    data = val.RawValue;

                theList.Add(data);
            }

            return theList;
        }

        /// <summary>
        /// Closes the live file and renames it to "{name}.yyyyMMdd.UpsertNow" beside it; the next
        /// DB access then creates a new, empty data file at the old path, and CheckForUpsertDbs
        /// copies records stamped on or after that date into it.
        /// </summary>
        public Task RefreshDatabase(DateTime fromCreationDate)
        {
            _connection?.Dispose();
            _connection = null;
            _db = null;

            // Path.ChangeExtension replaces ".Repo3", so "Orders.Repo3" becomes
            // "Orders.{yyyyMMdd}.UpsertNow".
            var tempName = Path.ChangeExtension(StorageFilePath, $"{fromCreationDate.ToString("yyyyMMdd")}.UpsertNow");
            // When a file for that date already exists the live file is not moved, and
            // CheckForUpsertDbs works on the existing UpsertNow file.
            if (!File.Exists(tempName))
                File.Move(StorageFilePath, tempName);

            CheckForUpsertDbs();

            return Task.CompletedTask;
        }

        /// <summary>
        /// With zipFolder the whole repository folder is zipped instead. Otherwise the data file is
        /// closed, copied beside itself under a dated name, and reopened; the copy's path is
        /// returned.
        /// </summary>
        public async Task<string> BackupDatabase(bool zipFolder)
        {
            if (zipFolder)
                return await ZipFolder();


            _connection?.Dispose();
            _connection = null;
            _db = null;

            var curDate = DateTime.Now;
            // The date text comes from the current culture's short date format with slashes and
            // backslashes changed to underscores.
            var datePart = curDate.ToShortDateString().Replace("/", "_").Replace("\\", "_");
            var backupName = $"Backup{datePart}";
            var backupFile = Path.ChangeExtension(StorageFilePath, backupName);
            var counter = 1;
            // On a name clash a counter is prefixed to the previous name, so the second try is
            // "(1)Backup…" and the third "(2)(1)Backup…".
            while (File.Exists(backupFile))
            {
                backupName = $"({counter}){backupName}";
                backupFile = Path.ChangeExtension(StorageFilePath, backupName);
                counter++;
            }

            // The connection was disposed above, so the copy reads a closed data file.
            await Task.Run(() => File.Copy(StorageFilePath, backupFile));

            // Reading DB reopens the database and replays any pending items.
            var x = DB;

            return backupFile;
        }
        /// <summary>
        /// Zips everything in StorageLocation, data, journals and version file, into
        /// "{CacheLocation}\Backups\{RepositoryName}.Backup{date}.zip", then reopens the database.
        /// </summary>
        public async Task<string> ZipFolder()
        {
            _connection?.Dispose();
            _connection = null;
            _db = null;


            var curDate = DateTime.Now;
            var datePart = curDate.ToShortDateString().Replace("/", "_").Replace("\\", "_");
            var repoName = $"Backup{datePart}.zip";
            var counter = 1;

            // Backups go to a shared folder under CacheLocation rather than inside the folder
            // being zipped.
            var backupDir = Path.Combine(Settings.CacheLocation, "Backups");
            if (!Directory.Exists(backupDir))
                Directory.CreateDirectory(backupDir);

            var backupFile = Path.Combine(backupDir, $"{RepositoryName}.{repoName}");
            while (File.Exists(backupFile))
            {
                repoName = $"({counter}){repoName}";
                backupFile = Path.Combine(backupDir, $"{RepositoryName}.{repoName}");
                counter++;
            }
            // The connection is closed before zipping so the data file can be read into the
            // archive.
            await Task.Run(() => ZipFile.CreateFromDirectory(StorageLocation, backupFile));

            // Touching DB reopens the file and replays any pending items, as after BackupDatabase.
            var x = DB;
            return backupFile;
        }
        #endregion

        /// <summary>
        /// Guards the .DbItem replay in CheckForDbItems; being static, it is shared by every driver
        /// for the same T.
        /// </summary>
        private static object Locker = new object();
    }
}
