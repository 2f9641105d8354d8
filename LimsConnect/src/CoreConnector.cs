/*
 * Wraps each call the sync service makes to the Core web server. Each public method runs Login,
 * builds a URL from Settings.CoreLocation, sends JSON through a WebClientEx from GetWebClient, and
 * reads the reply through FileCache. Login posts the configured credentials once, then skips
 * itself until five minutes have passed since the last success. CookieJar and _client are static,
 * so every CoreConnector instance shares them, while the login flag and stamp belong to each
 * instance. Most failures are rethrown as CoreAPIException with the method name in brackets ahead
 * of the inner message; SendJournalError and SendEmail return false instead.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Cache;
using System.Text;
using ALDANIX.Business;
using ALDANIX.Business.Admin;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Enums;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Request;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using Newtonsoft.Json.Linq;

namespace LimsConnect
{
    /// <summary>
    /// Keeps per-instance login state on top of static transport state. A ResetLogin on any
    /// instance nulls the shared _client for all instances, but it clears only that instance's
    /// _isLoggedIn.
    /// </summary>
    public class CoreConnector : ICoreConnection
    {
        /// <summary>
        /// Supplies CoreLocation as the root of every URL, plus CoreUser, CorePass and
        /// NumberToSyncAtOneTime. This class only reads it.
        /// </summary>
        private readonly SyncSettings Settings;

        /// <summary>
        /// Static and readonly, so each client GetWebClient builds, fresh or shared, is handed this
        /// same container for the life of the process. ResetLogin does not clear it.
        /// </summary>
        private static readonly CookieContainer CookieJar = new CookieContainer();
        /// <summary>
        /// Built lazily by GetWebClient(false) and reused across calls until ResetLogin sets it
        /// back to null, after which the next request for it builds a new one.
        /// </summary>
        private static WebClientEx _client = null;
        /// <summary>
        /// Set only after a successful login response and cleared by ResetLogin. Login returns
        /// early while it is true and the five-minute window has not run out.
        /// </summary>
        private bool _isLoggedIn = false;

        /// <summary>
        /// The last stamp when we logged into the server.  If it has been above some period of time, 
        /// then we should reset the login.  This will always ensure a better connection.
        /// </summary>
        private DateTime LastLoginStamp { get; set; } = DateTime.MinValue;

        /// <inheritdoc />
        public CoreConnector(SyncSettings settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// Public so callers can force the next Login to post the credentials again. It leaves
        /// LastLoginStamp untouched, because the cleared flag alone is enough to force the post.
        /// </summary>
        public void ResetLogin()
        {
            _client = null;
            _isLoggedIn = false;
        }

        /// <summary>
        /// The repository types we can sync.  This will be different according to what is on the core server.
        /// </summary>
        public RepositoryListing RepoTypes { get; set; }
        /// <summary>
        /// Get the Repository Listing from Core.
        /// </summary>
        /// <returns></returns>
        public RepositoryListing GetRepositoryListing()
        {
            // Only this method asks GetWebClient for the shared static client instead of a fresh
            // one, so it gets that client's longer Timeout and the headers set on it once.
            Login();

            try
            {
                var url = $"{this.Settings.CoreLocation}/LimsConnect/GetSyncs";

                var json = GetWebClient(false).DownloadString(url);

                // The listing is also stored in RepoTypes, so the property holds the last
                // successful result and is left unchanged when the call throws.
                RepoTypes = FileCache.Deserialize<RepositoryListing>(json);

                return RepoTypes;
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[GetRepositoryListing] - {err.Message}", err);
            }
        }

        public bool CoreIsReady()
        {
            // There is no try block here. A failed Login arrives as CoreAPIException, a failed GET
            // arrives as the web client's own exception, and true is returned once both calls
            // complete.
            Login();

            var url = $"{this.Settings.CoreLocation}/LimsConnect/GetSyncs";

            var json = GetWebClient(true).DownloadString(url);

            return true;
        }
        /// <summary>
        /// Do the login sequence.
        /// </summary>
        /// <returns></returns>
        private void Login()
        {
            // LastLoginStamp starts at DateTime.MinValue, so the first call always resets. After a
            // login at 10:00, a call at 10:04 tests 10:05 < 10:04, which is false, and keeps the
            // session. A call at 10:06 tests 10:05 < 10:06, which is true, and resets. The stamp
            // moves only on success, so a fresh login happens every five minutes even while
            // requests keep coming.
            if (LastLoginStamp.AddMinutes(5) < DateTime.Now)
            {
                ResetLogin();
            }

            if (_isLoggedIn)
                return;

            try
            {
                var userName = Settings.CoreUser;
                var pass = Settings.CorePass;

                var url = $"{Settings.CoreLocation}/LoginPage/SyncLogin";

                var req = new LoginRequest();
                req.UserName = userName;
                req.Password = pass;

                // A fresh client is used, and it holds the same CookieJar every later client
                // receives, so anything the login reply stores there is available to the calls
                // that follow.
                var client = GetWebClient(true);
                var jsonReq = FileCache.SerializeJson(req);

                client.Headers.Add("Content-Type", "application/json");
                
                // The credentials go as a JSON LoginRequest in a POST body. The reply is read as a
                // LoginResponse, whose Result must be LoginResult.Success.
                var json = client.UploadString(url, "POST", jsonReq);

                var result = FileCache.DeserializeJson<LoginResponse>(json);

                // This exception is thrown inside the try, so the catch below wraps it again. The
                // caller sees "[Login] - Could not login to the Core Server! (...)" with this
                // exception as the inner one.
                if (result.Result != LoginResult.Success)
                    throw new CoreAPIException($"Could not login to the Core Server! ({result.ResultString})");

                // The flag and the stamp are both set only after the Success check passes.
                _isLoggedIn = true;

                LastLoginStamp = DateTime.Now;
            }
            catch (Exception err)
            {
                // Any failure, whether from the transport, the parse or a rejected login, clears
                // the shared client and the flag, so the next call repeats the full login.
                ResetLogin();

                throw new CoreAPIException($"[Login] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Retrieve the journals that we want to import into LIS
        /// </summary>
        /// <returns></returns>
        public List<SyncIndex> RetrieveJournalsFromCore()
        {
            // Uses the batch size from settings; the overload below builds the request.
            return RetrieveJournalsFromCore(Settings.NumberToSyncAtOneTime);
        }

        /// <summary>
        /// Retrieve a certain amount of journals
        /// </summary>
        /// <param name="howMany"></param>
        /// <returns></returns>
        public List<SyncIndex> RetrieveJournalsFromCore(int howMany)
        {
            Login();

            try
            {
                // howMany goes into the URL path as its decimal text, so 25 becomes
                // .../GetSyncJournals/25. The reply is read as a list of SyncIndex.
                var url = $"{Settings.CoreLocation}/LimsConnect/GetSyncJournals/{howMany}";

                var json = GetWebClient(true).DownloadString(url);
            
                return FileCache.DeserializeJson<List<SyncIndex>>(json);
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[RetrieveJournalsFromCore] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Retrieve a certain amount of runners
        /// </summary>
        /// <param name="howMany"></param>
        /// <returns></returns>
        public List<RunnerInfo> RetrieveRunnersFromCore(int howMany)
        {
            Login();

            try
            {
                // Same pattern as the journal retrieval, against the GetSyncRunners route, with
                // the reply read as a list of RunnerInfo.
                var url = $"{Settings.CoreLocation}/LimsConnect/GetSyncRunners/{howMany}";

                var json = GetWebClient(true).DownloadString(url);
            
                return FileCache.DeserializeJson<List<RunnerInfo>>(json);
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[RetrieveRunnersFromCore] - {err.Message}", err);
            }
        }
        /// <summary>
        /// A simple Entity Get.
        /// </summary>
        /// <returns></returns>
        public JObject GetEntityItem(string entityName, string key)
        {
            // Unlike the generic overload, this one has no try block, so transport and parse
            // errors reach the caller unwrapped. MoveTestOrderToErrorsList wraps them in its own
            // catch.
            Login();

            var url = $"{Settings.CoreLocation}/Entity/{entityName}/{key}";

            var json = GetWebClient(true).DownloadString(url);

            var ret = FileCache.Deserialize<JObject>(json);

            return ret;
        }

        /// <summary>
        /// A simple Entity Get, return a typed object.
        /// </summary>
        /// <returns></returns>
        public T GetEntityItem<T>(string entityName, string key)
        {
            Login();
            
            try
            {
                // Same /Entity/{entityName}/{key} route as the JObject overload, but the body is
                // read straight into T. Failures are wrapped with both arguments in the message.
                var url = $"{Settings.CoreLocation}/Entity/{entityName}/{key}";

                var json = GetWebClient(true).DownloadString(url);

                var ret = FileCache.Deserialize<T>(json);

                return ret;
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[GetEntityItem({entityName}, {key})] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Get an Entity item.  Not changed.
        /// </summary>
        /// <returns></returns>
        public string GetEntityItemJson(string entityName, string key)
        {
            Login();

            try
            {
                
                // Goes through the LimsConnect/GetEntityItem route rather than /Entity, and hands
                // back text instead of an object.
                var url = $"{Settings.CoreLocation}/LimsConnect/GetEntityItem/{entityName}/{key}";

                var json = GetWebClient(true).DownloadString(url);

                // A null or empty body means no item and yields null. Any other body is passed
                // through FileCache.DeserializeJson and turned back into a string with ToString.
                if (string.IsNullOrEmpty(json))
                {
                    return null;
                }
                else
                {
                    return FileCache.DeserializeJson(json).ToString();
                }
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[GetEntityItemJson({entityName}, {key})] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Retieve an item that is updated from Core
        /// </summary>
        /// <returns></returns>
        public JObject GetUpdatedItem(string entityName, string key)
        {
            Login();

            try
            {
                // Uses the Entity/GetUpdated route; the reply is read into a JObject, and any
                // failure is wrapped with the entity name and key.
                var url = $"{Settings.CoreLocation}/Entity/GetUpdated/{entityName}/{key}";

                var json = GetWebClient(true).DownloadString(url);

                var ret = FileCache.DeserializeJson<JObject>(json);

                return ret;
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[GetUpdatedItem({entityName}, {key})] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Get the entity typed with the given lims key
        /// </summary>
        /// <param name="entityName"></param>
        /// <param name="clientName"></param>
        /// <param name="limsKey"></param>
        /// <returns></returns>
        public T GetEntityItemByLimsKey<T>(string entityName, string clientName, string limsKey)
        {
            // Login runs before the key is checked, so even an empty key triggers a fresh login
            // when the five-minute window has run out.
            Login();

            // Trim is called before the try, so a null limsKey throws NullReferenceException
            // unwrapped. A key of only spaces trims to empty and returns default(T), which is null
            // for reference types, without sending a request.
            limsKey = limsKey.Trim();

            if (string.IsNullOrEmpty(limsKey))
                return default(T);

            try
            {
                // The trimmed key is what goes into the URL and into any error message.
                var url = $"{Settings.CoreLocation}/Entity/GetByClientKey/{entityName}/{clientName}/{limsKey}";

                var json = GetWebClient(true).DownloadString(url);

                var ret = FileCache.DeserializeJson<T>(json);

                return ret;
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[GetEntityItemByLimsKey({entityName}, {clientName}, {limsKey})] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Get the entity item with the given lims key
        /// </summary>
        /// <param name="entityName"></param>
        /// <param name="clientName"></param>
        /// <param name="limsKey"></param>
        /// <returns></returns>
        public JObject GetEntityItemByLimsKey(string entityName, string clientName, string limsKey)
        {
            Login();

            try
            {
                // This overload neither trims nor checks limsKey, so whatever text it holds is
                // placed into the path as given.
                var url = $"{Settings.CoreLocation}/Entity/GetByClientKey/{entityName}/{clientName}/{limsKey}";

                var json = GetWebClient(true).DownloadString(url);

                var ret = FileCache.DeserializeJson<JObject>(json);

                return ret;
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[GetEntityItemByLimsKey({entityName}, {clientName}, {limsKey}] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Send the item key information to core.
        /// </summary>
        /// <returns></returns>
        public bool UpdateItemKeys(EntityItemKeyInfo keyInfo)
        {
            Login();

            try
            {
                // The key info goes as a JSON PUT body to UpsertClientKey. The reply body is not
                // read, so true means only that no exception occurred.
                var itemStr = FileCache.SerializeJson(keyInfo);

                var url = $"{Settings.CoreLocation}/LimsConnect/UpsertClientKey";

                var client = GetWebClient(true);

                client.Headers.Add("Content-Type", "application/json");

                client.UploadString(url, "PUT", itemStr);

                return true;
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[UpdateItemKeys] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Get the entity data that matches a field and value
        /// </summary>
        /// <param name="entityName"></param>
        /// <param name="fieldName"></param>
        /// <param name="value"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public List<T> GetEntityData<T>(string entityName, string fieldName, object value)
        {
            Login();
            try
            {
                // Builds a DataRequest with a single filter: one FieldFilterInfo on fieldName,
                // with the value wrapped in a one-item list. The request is then PUT to
                // Entity/Lookup for that entity.
                var req = new ALDANIX.Business.DataRequest.DataRequest()
                {
                    RepoName = entityName
                };
                var filter = new FieldFilterInfo
                {
                    FieldName = fieldName,
                    Operator = 2,
                    Values = new List<object> { value }
                };

                req.Filters.Add(filter);
                var url = $"{Settings.CoreLocation}/Entity/Lookup/{entityName}";
                
                var reqString = FileCache.SerializeJson(req);

                var client = GetWebClient(true);

                client.Headers.Add("Content-Type", "application/json");
                
                var json = client.UploadString(url, "PUT", reqString);

                // A body shorter than three characters is treated as no match and returns an empty
                // list, never null. For example "[]" has length 2 and "" has length 0, so neither
                // is deserialized.
                if (json.Length < 3)
                {
                    return new List<T>();
                }
                var ret = FileCache.DeserializeJson<List<T>>(json);

                return ret;
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[UpdateItemKeys] - {err.Message}", err); 
            }
        }

        /// <summary>
        /// Report an error with an item.
        /// </summary>
        /// <returns></returns>
        public void ReportErrorWithEntityItem(string entityName, string key, string errorMessage)
        {
            Login();

            try
            {
                var url = $"{Settings.CoreLocation}/LimsConnect/ReportEntityError/{entityName}/{key}";

                // errorMessage is serialized on its own, so the PUT body is a JSON string literal
                // rather than an object.
                var reqString = FileCache.SerializeJson(errorMessage);

                var client = GetWebClient(true);

                client.Headers.Add("Content-Type", "application/json");

                client.UploadString(url, "PUT", reqString);
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[ReportErrorWithEntityItem] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Add or Update an item on the core server.
        /// </summary>
        /// <param name="entityName"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public JObject AddOrUpdateEntityItem(string entityName, object item)
        {
            Login();

            try
            {
                // A null item returns null after Login has already run, and no request is sent.
                if (item == null)
                {
                    return null;
                }
                var server = new UpsertRequest();
                server.EntityName = entityName;
                // The item is serialized twice: first to JSON text stored in JsonObjectString,
                // then as part of the whole UpsertRequest. The item therefore travels as an
                // escaped string inside the outer object.
                server.JsonObjectString = FileCache.SerializeJson(item);

                var reqString = FileCache.SerializeJson(server);

                var url = $"{Settings.CoreLocation}/LimsConnect/Upsert";

                var client = GetWebClient(true);

                client.Headers.Add("Content-Type", "application/json; charset=utf-8");
                
                var json = client.UploadString(url, "POST", reqString);

                // ToUpper makes the check case-insensitive, so a reply starting "Error" or "ERROR"
                // is thrown and then wrapped by the catch below. Any other reply must parse as a
                // JSON object, or JObject.Parse throws and is wrapped too.
                if (json.ToUpper().StartsWith("ERROR"))  // 500 error!
                {
                    throw new Exception(json);
                }

                return JObject.Parse(json);
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[AddOrUpdateEntityItem({entityName}, OBJECT)] - {err.Message}", err);
            }

        }

        /// <summary>
        /// Remove an entity item from core.  Use with caution.
        /// </summary>
        /// <param name="entityName"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool RemoveEntityItem(string entityName, string key)
        {
            Login();

            try
            {
                var url = $"{Settings.CoreLocation}/Entity/{entityName}/{key}";

                // The DELETE goes through UploadString with an empty body, on the same
                // /Entity/{entityName}/{key} route used for reads. True means the call completed.
                GetWebClient(true).UploadString(url, "DELETE", "");

                return true;
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[RemoveEntityItem({entityName}, {key})] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Move a problematic Test To the Errors list.
        /// </summary>
        /// <returns></returns>
        public bool MoveTestOrderToErrorsList(string key)
        {
            // Calls no Login itself, because each of the three calls below does its own. The copy
            // into PendingOrder is made before the TestOrder is deleted. A failed add therefore
            // leaves the original in place, and a failed delete after a successful add leaves the
            // item in both lists.
            try
            {
                var testOrder = GetEntityItem("TestOrder", key);

                // The indexer sets "Name" whether or not the order already has one.
                testOrder["Name"] = "LIMS Error";

                // Add it to the "Pending Order" list"
                AddOrUpdateEntityItem("PendingOrder", testOrder);

                // Remove the test item form the there server!
                RemoveEntityItem("TestOrder", key);

                return true;
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[MoveTestOrderToErrorsList({key})] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Get the report that is attached with the test order key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool GetReport(string key, string filePath)
        {
            Login();

            try
            {
                var url = $"{Settings.CoreLocation}/Reporting/GetReportByKey/{key}";

                // Any existing file at filePath is deleted before the download starts, so if the
                // download fails the earlier file is not restored.
                if (System.IO.File.Exists(filePath))
                {
                    System.IO.File.Delete(filePath);
                }

                GetWebClient(true).DownloadFile(url, filePath);
                return true;
                
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[GetReport({key}, {filePath})] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Sync an item to core.
        /// </summary>
        /// <returns></returns>
        public string SyncEntityItem(SyncRecord journal)
        {
            Login();

            try
            {
                var url = $"{Settings.CoreLocation}/LimsConnect/FromClient";

                // The whole SyncRecord is serialized as the PUT body. The server's reply text is
                // returned as is, so callers interpret it themselves.
                var journalString = FileCache.SerializeJson(journal);

                var result = "";

                var client = GetWebClient(true);

                client.Headers.Add("Content-Type", "application/json");
                
                result = client.UploadString(url, "PUT", journalString).ToString();
                
                
                return result;
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[SyncEntityItem] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Notify the core server that we've processed the journal file.
        /// </summary>
        /// <param name="syncKey"></param>
        public void ArchiveJournalFile(string syncKey)
        {
            Login();

            try
            {
                var url = $"{Settings.CoreLocation}/LimsConnect/ArchiveJournal";

                var client = GetWebClient(true);
                // syncKey is serialized on its own, so the key is sent as a quoted JSON string
                // rather than inside an object.
                var syncFile = FileCache.SerializeJson(syncKey);
                
                client.Headers.Add("Content-Type", "application/json");
                
                client.UploadString(url, "PUT", syncFile);
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[ArchiveJournalFile({syncKey})] - {err.Message}", err);
            }
        }

        /// <summary>
        /// This will tell the core server to clean up the journals, reports, etc.
        /// </summary>
        public void TellCoreToCleanUp()
        {
            try
            {
                // Calls no Login, so this GET runs with whatever the shared CookieJar holds from
                // an earlier login by any instance. The reply body is not read.
                var url = $"{Settings.CoreLocation}/LimsConnect/CleanUp";

                GetWebClient(true).DownloadString(url);
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[TellCoreToCleanUp] - {err.Message}", err);
            }
        }

        public void ProcessNotifications()
        {
            Login();

            try
            {
                var url = $"{Settings.CoreLocation}/LimsConnect/ProcessNotifications";

                // A plain GET whose body is discarded; only success, or an exception wrapped
                // below, reaches the caller.
                GetWebClient(true).DownloadString(url);
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[ProcessNotifications] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Make a call to a custom defined API on Core
        /// </summary>
        /// <param name="controllerName"></param>
        /// <param name="method"></param>
        /// <param name="postObject"></param>
        /// <returns></returns>
        public string RunCustomControllerPostMethod(string controllerName, string method, object postObject)
        {
            Login();

            try
            {
                // controllerName and method become the first two path segments under CoreLocation,
                // so any Core route can be reached. The raw reply text is returned unparsed.
                var url = $"{Settings.CoreLocation}/{controllerName}/{method}";

                var client = GetWebClient(true);

                var reqString = FileCache.SerializeJson(postObject);

                client.Headers.Add("Content-Type", "application/json");

                return client.UploadString(url, "POST", reqString);
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[RunCustomControllerPostMethod({controllerName}, {method}, OBJECT)] - {err.Message}", err);
            }
        }

        /// <summary>
        /// Make a call to a custom defined API on Core
        /// </summary>
        /// <param name="controllerName"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        public string RunCustomControllerGetMethod(string controllerName, string method)
        {
            Login();

            try
            {
                var url = $"{Settings.CoreLocation}/{controllerName}/{method}";

                // GET counterpart of the POST helper above; it returns the reply body as text.
                return GetWebClient(true).DownloadString(url);
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[RunCustomControllerGetMethod({controllerName}, {method})] - {err.Message}", err);
            }
        }


        /// <summary>
        /// Send a journal error to the server for emailing.
        /// </summary>
        public bool SendJournalError(SyncIndex journal)
        {
            try
            {
                // Login sits inside the try here, so a failed login also comes back as false
                // instead of an exception.
                Login();
                
                var url = $"{Settings.CoreLocation}/LimsConnect/JournalError";

                var client = GetWebClient(true);

                var reqString = FileCache.SerializeJson(journal);

                client.Headers.Add("Content-Type", "application/json");

                // This StartsWith is case-sensitive, so only a reply beginning with exactly
                // "Error" counts as failure, unlike the upper-cased check in
                // AddOrUpdateEntityItem.
                if (client.UploadString(url, "PUT", reqString).StartsWith("Error"))
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Send an outgoing email.
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public bool SendEmail(EmailSendRequest email)
        {
            try
            {
                // Same pattern as SendJournalError: any failure, login included, becomes false,
                // and a reply starting with "Error" also gives false.
                Login();

                var url = $"{Settings.CoreLocation}/LimsConnect/SendEmail";

                var client = GetWebClient(true);

                var reqString = FileCache.SerializeJson(email);

                client.Headers.Add("Content-Type", "application/json");

                if (client.UploadString(url, "PUT", reqString).StartsWith("Error"))
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Use this API to do any custom data request.
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public DataResults GetEntityData(DataRequestFilter filter)
        {
            Login();

            try
            {
                // filter.DataRequestKey selects the route segment, while the whole filter, key
                // included, is also sent as the POST body.
                var url = $"{Settings.CoreLocation}/Data/GetData/{filter.DataRequestKey}";

                var reqString = FileCache.SerializeJson(filter);

                var client = GetWebClient(true);

                client.Headers.Add("Content-Type", "application/json");

                var json = client.UploadString(url, "POST", reqString);

                // A reply shorter than three characters yields an empty DataResults object, never
                // null.
                if (json.Length < 3)
                {
                    return new DataResults();
                }
                var ret = FileCache.DeserializeJson<DataResults>(json);

                return ret;
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[GetEntityData] - {err.Message}", err);
            }
        }

        public List<T> GetAllData<T>(string entityName)
        {
            Login();

            try
            {
                var url = $"{Settings.CoreLocation}/Entity/GetAll/{entityName}";

                var client = GetWebClient(true);

                client.Headers.Add("Content-Type", "application/json");
                
                var json = client.DownloadString(url);

                // Unlike the filtered lookups, a reply under three characters returns null here,
                // so callers must handle null as well as an empty list.
                if (json.Length < 3)
                {
                    return null;
                }
                var ret = FileCache.DeserializeJson<List<T>>(json);

                return ret;
            }
            catch (Exception err)
            {
                throw new CoreAPIException($"[GetEntityItem({entityName})] - {err.Message}", err);
            }
        }

		/// <summary>
		/// With differentInstance true, the default, each call builds a new client. Otherwise the
		/// static _client is created once and returned again until ResetLogin clears it. Both kinds
		/// share CookieJar, use UTF-8, disable caching and carry no-cache and JSON headers. The
		/// fresh client's Timeout is 120000 and the shared one's is 3600000, thirty times longer.
		/// </summary>
		public static WebClientEx GetWebClient(bool differentInstance = true)
		{
			if (differentInstance)
			{
                return new WebClientEx(CookieJar)
                {
                    Encoding = Encoding.UTF8,
                    CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore),
                    Headers = { { "Cache-Control", "no-cache" }, { "Content-Type", "application/json" } },
                    Timeout = 120000 // Refine changes sometimes take a long time!
                };
            }

            if (_client == null)
            {
                _client = new WebClientEx(CookieJar)
                    {
                        Encoding = Encoding.UTF8,
                        CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore)
                    };

                _client.Headers.Add("Cache-Control", "no-cache");
                _client.Headers.Add("Content-Type", "application/json");
                _client.Timeout = 3600000;  // A long time for Refine changes!
            }

            return _client;
        }
    }
}
