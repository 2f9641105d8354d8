/*
 * Holds the client's connection and login state and the generic repository calls that the section
 * APIs build on. The settings constructor disposes any earlier connector, stores a new
 * SafeConnector in Common.Http and logs in synchronously. Only after that does it register itself
 * and a new object for every section in Common. The sections then reach the server through that
 * shared connector, and the entity sections call back here for FirstOrDefault, Get, Query, Delete
 * and Upsert. Most helpers build a route and body and return the connector's task without awaiting
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Authentication;
using System.Threading.Tasks;
using ALDANIX.Business;
using ALDANIX.Business.Admin;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Enums;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Request;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using Newtonsoft.Json.Linq;

namespace sytaRex
{
    public class Api
    {
        /// <summary>
        /// Set only by a successful Login and cleared by ResetLogin; while it is true and the stamp
        /// is under ten minutes old, Login returns without a request.
        /// </summary>
        private bool _isLoggedIn = false;
        /// <summary>
        /// Read from Common on every access, so it follows whichever connector was stored last,
        /// even one stored by another Api instance.
        /// </summary>
        private SafeConnector Http => Common.Http;
        /// <summary>
        /// Assigned only by the settings constructor; the parameterless constructor leaves it null,
        /// so that instance has no credentials for Login.
        /// </summary>
        private ConnectionSettings Settings { get; }
        public UserInfo CurrentUser { get; private set; }

        /// <summary>
        /// Each section property reads Common at call time and returns whatever the most recent
        /// Api's StartUp stored there, or null before any StartUp has run.
        /// </summary>
        public UserApi Users => Common.Users;
        public TestOrderApi TestOrders => Common.TestOrders;
        public AdminApi Admins => Common.Admins;
        public DashboardApi Dashboards => Common.Dashboards;
        public FacilityApi Facilities => Common.Facilities;
        public BatchUploadApi BatchUploads => Common.BatchUpoads;
        public PatientApi Patients => Common.Patients;
        public PhysicianApi Physicians => Common.Physicians;
        public ContactApi Contacts => Common.Contacts;
        public DataApi Data => Common.Data;
        public LabLocationApi LabLocations => Common.LabLocations;
        public LabContactApi LabContacts => Common.LabContacts;
        public LocationApi Locations => Common.Locations;
        public EpiPriorityApi EpiPriorities => Common.EpiPriorities;
        public EpiProgramApi EpiPrograms => Common.EpiPrograms;
        public EpiQuestionApi EpiQuestions => Common.EpiQuestions;
        public EpiStateApi EpiStates => Common.EpiStates;
        public EpiStatusApi EpiStatuses => Common.EpiStatuses;
        public InsuranceProviderApi InsuranceProviders => Common.InsuranceProviders;
        public JobApi Jobs => Common.Jobs;
        public NotificationApi Notifications => Common.Notifications;
        public NotificationPreferenceApi NotificationPreferences => Common.NotificationPreferences;
        public PatientInsuranceApi PatientInsurances => Common.PatientInsurances;
        public PendingOrderApi PendingOrders => Common.PendingOrders;
        public ReportingApi Reportings => Common.Reportings;
        public ResultApi Results => Common.Results;
        public SampleApi Samples => Common.Samples;
        public StaticDataApi StaticDatas => Common.StaticDatas;
        public TestApi Tests => Common.Tests;
        public TestProfileApi TestProfiles => Common.TestProfiles;

        /// <summary>
        /// Creates no connector and runs no login; the section properties still work if another Api
        /// has already filled Common.
        /// </summary>
        public Api()
        {
            
            
        }
        
        public Api(ConnectionSettings setup)
        {
            // Disposes the connector an earlier Api left in Common before replacing it; sections
            // read Common.Http on each call, so they all move to the new one.
            if(Http != null) Http.Dispose();
            Settings = setup;
            Common.Http = new SafeConnector(setup);
            // Login runs before StartUp, so if it throws, Common.Http already holds the new
            // connector while Common.Api and the sections still belong to the earlier setup.
            Login();
            StartUp();
        }

        private void StartUp()
        {
            // Registers this instance first and then replaces every section slot; these are the
            // objects the public section properties return.
            Common.Api = this;
            Common.Users = new UserApi();
            Common.TestOrders = new TestOrderApi();
            Common.Admins = new AdminApi();
            Common.Facilities = new FacilityApi();
            Common.Dashboards = new DashboardApi();
            Common.BatchUpoads = new BatchUploadApi();
            Common.Patients = new PatientApi();
            Common.Physicians = new PhysicianApi();
            Common.Data = new DataApi();
            Common.Contacts = new ContactApi();
            Common.LabLocations = new LabLocationApi();
            Common.LabContacts = new LabContactApi();
            Common.Locations = new LocationApi();
            Common.EpiPriorities = new EpiPriorityApi();
            Common.EpiPrograms = new EpiProgramApi();
            Common.EpiQuestions = new EpiQuestionApi();
            Common.EpiStates = new EpiStateApi();
            Common.EpiStatuses = new EpiStatusApi();
            Common.InsuranceProviders = new InsuranceProviderApi();
            Common.Jobs = new JobApi();
            Common.Notifications = new NotificationApi();
            Common.NotificationPreferences = new NotificationPreferenceApi();
            Common.PatientInsurances = new PatientInsuranceApi();
            Common.PendingOrders = new PendingOrderApi();
            Common.Reportings = new ReportingApi();
            Common.Results = new ResultApi();
            Common.Samples = new SampleApi();
            Common.StaticDatas = new StaticDataApi();
            Common.Tests = new TestApi();
            Common.TestProfiles = new TestProfileApi();

        }

        /// <summary>
        /// MinValue means no login yet; MinValue plus ten minutes is still in the past, so the
        /// first Login always sends a request.
        /// </summary>
        private DateTime LastLoginStamp { get; set; } = DateTime.MinValue;
        private string CurrentSessionInfo { get; set; } = string.Empty;

        /// <summary>
        /// Makes the next Login or IsOnline call send a fresh login request instead of reusing the
        /// current session.
        /// </summary>
        public void ResetLogin()
        {
            LastLoginStamp = DateTime.MinValue;
            _isLoggedIn = false;
        }

        /// <summary>
        /// Checks the connection by running Login, which only contacts the server when the session
        /// is reset or older than ten minutes; otherwise it returns true at once. With
        /// throwException false every failure becomes false; with true the exception is rethrown
        /// with its stack intact.
        /// </summary>
        public bool IsOnline(bool throwException = false)
        {
            try
            {
                Login();
                return true;
            }
            catch
            {
                if (!throwException)
                {
                    return false;
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Only the settings constructor and IsOnline call this, so the renewal happens when one of
        /// them runs, not on each request. Example: after a login at 09:00, IsOnline at 09:08
        /// reuses it; at 09:11 the stamp plus ten minutes is past, so a new login is sent.
        /// </summary>
        private void Login()
        {
            //if they have not logged in since a period of time, LastLoginStamp will be set to DateTime.MinValue, which will then
            //force a login request to happen.  This will force a Login every 10 minutes.
            if (LastLoginStamp.AddMinutes(10) < DateTime.Now) ResetLogin();
            //if they are already logged in, throw us out of this method
            if (_isLoggedIn) return;

            //if we have gotten this far, we need to log in
            string username = Settings.UserName;
            string password = Settings.Password;
            // Every failure inside, whether a decode error, a transport error or the rejected
            // login thrown below, resets the state and comes out as InvalidCredentialException
            // carrying the inner message and full exception text.
            try
            {
                //if the password has more than three '!' in it, then that's an indicator that it's encrypted, so we must decrypt it.
                if (password.Count(t => t == '!') > 3)
                    password = ALDANIX.Business.Encryption.TK5Cryptography.DecodeString(password);

                // UserLocalTime is the local clock formatted with the current culture's default
                // date and time pattern.
                LoginRequest filter = new LoginRequest()
                {
                    UserName = username,
                    Password = password,
                    UserLocalTime = DateTime.Now.ToString()
                };

                // Blocks the calling thread until the login post completes, so the constructor and
                // IsOnline stay synchronous.
                var response = Http.PostAsync<LoginResponse>("LoginPage/SyncLogin", filter).GetAwaiter().GetResult();
                // Any result other than Success throws here and is converted by the catch below,
                // so callers see InvalidCredentialException, not AccessViolationException.
                if (response.Result == LoginResult.Success)
                    CurrentSessionInfo = "NotNeeded|NotNeeded";
                else
                    throw new AccessViolationException("Could not login to the Core Server! (" + response.ResultString + ")");

                CurrentUser = null;
                // The stamp and flag are set only after a Success result, so after a failed
                // attempt the next call tries again.
                LastLoginStamp = DateTime.Now;
                _isLoggedIn = true;
            }
            catch (Exception e)
            {
                // Reset before rethrowing so that no partly finished attempt counts as logged in.
                ResetLogin();
                throw new InvalidCredentialException($"Could not login to the system.\nError: {e.Message}\nStack: sytaRex.Api.Login\n{e}");
            }
        }
        
        
        #region Shared/Helper Methods
        /// <summary>
        /// Posts the whole filter list to the repository's First route; how several filters combine
        /// is decided by the server.
        /// </summary>
        public Task<T> FirstOrDefault<T>(string repositoryName, List<FieldFilterInfo> filters)
        {
            return Http.PostAsync<T>($"Entity/{repositoryName}/First", filters);
        }

        /// <summary>
        /// Untyped form: the record comes back as a JObject.
        /// </summary>
        public Task<JObject> FirstOrDefault(string repositoryName, List<FieldFilterInfo> filters)
        {
            return this.FirstOrDefault<JObject>(repositoryName, filters);
        }

        /// <summary>
        /// Wraps one field and value into a single filter whose Values list has one element.
        /// Example: ("Contact", "Email", x) posts one filter on Email with x as its only value to
        /// Entity/Contact/First.
        /// </summary>
        public Task<T> FirstOrDefault<T>(string repoName, string fieldName, object value)
        {
            var filter = new FieldFilterInfo
            {
                FieldName = fieldName,
                Values = new List<object> { value }
            };

            return this.FirstOrDefault<T>(repoName, new List<FieldFilterInfo> { filter });
        }

        /// <summary>
        /// Returns the server's key map as received; nothing here caches it.
        /// </summary>
        public Task<Dictionary<string,string>> GetEncryptionKeys()
        {
            return Http.GetAsync<Dictionary<string, string>>("LimsConnect/EncryptionKeys");
        }


        /// <summary>
        /// Get
        /// </summary>
        public Task<T> Get<T>(string repoName, string key)
        {
            // The key is put into the path as is, without escaping, so it must already be valid as
            // a URL segment.
            return Http.GetAsync<T>($"Entity/{repoName}/{key}");
        }

        /// <summary>
        /// Paged read. Null or empty Data gives an empty list, never null. The rows come back as
        /// JSON objects and are converted to T.
        /// </summary>
        public async Task<IEnumerable<T>> Get<T>(string repoName, List<FieldFilterInfo> filters, int pageNumber = 1,
            int numberPerPage = 100)
        {
            // The repository name travels twice: as DataRequestKey in the body and in the route.
            var request = new DataRequestFilter { DataRequestKey = repoName, NumberPerPage = numberPerPage, PageNumber = pageNumber, Filters = filters };
            string url = $"Data/GetData/{repoName}";
            var result = await Http.PostAsync<DataResults>(url, request);
            // The null-conditional gives a null count when Data is null, and null > 0 is false, so
            // both null and empty Data take the empty-list branch.
            if (result.Data?.Count > 0)
            {
                // Serializing the rows and reading them back as List<T> turns each JSON row into a
                // T.
                return JSON.Deserialize<List<T>>(JSON.Serialize(result.Data));
            }
            else
            {
                return new List<T>();
            }
        }

        public Task<JObject> Get(string repoName, string key)
        {
            return this.Get<JObject>(repoName, key);
        }

        /// <summary>
        /// Finds a record by the key a named client system uses instead of the server key; all
        /// three values travel in the request body.
        /// </summary>
        public Task<T> GetByClientKey<T>(string repoName, string clientUniqueName, string clientKey)
        {
            var info = new ClientKeyRequest()
            {
                RepositoryName = repoName,
                ClientName = clientUniqueName,
                ClientKey = clientKey
            };
            return Http.PostAsync<T>("LimsConnect/GetByClientKey", info);
        }

        public Task<JObject> GetByClientKey(string repoName, string clientUniqueName, string clientKey)
        {
            return this.GetByClientKey<JObject>(repoName, clientUniqueName, clientKey);
        }

        /// <summary>
        /// Sends the same body as GetByClientKey, but to the GetOrNewByClientKey route.
        /// </summary>
        public Task<T> GetOrNewByClientKey<T>(string repoName, string clientUniqueName, string clientKey)
        {
            var info = new ClientKeyRequest()
                       {
                           RepositoryName = repoName,
                           ClientName = clientUniqueName,
                           ClientKey = clientKey
                       };
            return Http.PostAsync<T>("LimsConnect/GetOrNewByClientKey", info);
        }

        public Task<JObject> GetOrNewByClientKey(string repoName, string clientUniqueName, string clientKey)
        {
            return this.GetOrNewByClientKey<JObject>(repoName, clientUniqueName, clientKey);
        }

        /// <summary>
        /// Cache behind ServiceCode; empty means not fetched yet.
        /// </summary>
        private string ServiceCodeKey = string.Empty;

        /// <summary>
        /// Fetches the core settings once and caches ClientCode. A failed fetch returns "Unknown"
        /// and caches nothing, so the next read tries again. A null or empty ClientCode also leaves
        /// the cache empty and triggers a fetch on every read.
        /// </summary>
        public virtual string ServiceCode
        {
            get
            {
                if (string.IsNullOrEmpty(ServiceCodeKey))
                {
                    try
                    {
                        // Blocks on the request because a property getter cannot await.
                        var settings = this.GetCoreSettings().GetAwaiter().GetResult();
                        ServiceCodeKey = settings.ClientCode;
                    }

                    catch
                    {
                        return "Unknown";
                    }
                }

                return ServiceCodeKey;
            }
        }

        public Task<CoreSettings> GetCoreSettings()
        {
            return Http.GetAsync<CoreSettings>("LimsConnect/GetCoreSettings");
        }

        public Task<UserInfo> GetCurrentUser()
        {
            return Http.GetAsync<UserInfo>("LimsConnect/GetCurrentUser");
        }

        public Task<RepositoryListing> GetRepositoryListing()
        {
            return Http.GetAsync<RepositoryListing>("LimsConnect/GetSyncs");
        }


        /// <summary>
        /// Delete
        /// </summary>
        public Task Delete(string repoName, string key)
        {
            // As in Get, the key goes into the path without escaping.
            return Http.DeleteAsync($"Entity/{repoName}/{key}");
        }
                    /// <summary>
/// Deletes all matching records
/// </summary>
/// <returns> Total count of records deleted.</returns>
        public Task<long> Delete(string repoName, List<FieldFilterInfo> filters)
        {
            // Uses POST so the filter list can travel in the body; the count returned is the
            // server's figure.
            return Http.PostAsync<long>($"Entity/DeleteByFilter/{repoName}", filters);
        }

        /// <summary>
        /// Sent with PUT, while RecordErrorLog posts the same request type to a different route.
        /// </summary>
        public Task SendEmail(EmailSendRequest email)
        {
            return Http.PutAsync("LimsConnect/SendEmail", email);
        }

        public Task RecordErrorLog(EmailSendRequest email)
        {
            return Http.PostAsync("LimsConnect/RecordError", email);
        }

        /// <summary>
        /// Puts one sync record and returns the server's string reply.
        /// </summary>
        public Task<string> SendJournal(SyncRecord journal)
        {
            return Http.PutAsync<string>("LimsConnect/FromClient", journal);
        }

        /// <summary>
        /// The limit is part of the route; by default at most 50 journals are asked for.
        /// </summary>
        public Task<List<SyncRecord>> GetServiceJournals(int maxNumberToGet = 50)
        {
            return Http.GetAsync<List<SyncRecord>>($"LimsConnect/GetSyncJournals/{maxNumberToGet}");
        }

        /// <summary>
        /// Uses the non-generic GetAsync, so the caller gets no response value.
        /// </summary>
        public Task ProcessNotifications()
        {
            return Http.GetAsync("LimsConnect/ProcessNotifications");
        }

        public Task TellCoreToCleanUp()
        {
            return Http.GetAsync("LimsConnect/CleanUp");
        }
        #endregion

        #region Data Request Methods
        /// <summary>
        /// Routes by key prefix. A key starting with StaticData, such as StaticDataX, posts to
        /// Data/GetData/StaticDataX; every other key goes to Data/Query with the key only in the
        /// body. The paged Get instead always uses Data/GetData. StartsWith(string) is case- and
        /// culture-sensitive, and a null key throws NullReferenceException.
        /// </summary>
        public Task<DataResults> Query(DataRequestFilter filter)
        {
            if (filter.DataRequestKey.StartsWith("StaticData"))
            {
                // special case for Static Datas, bypass any other repository logic that might exist.
                return Http.PostAsync<DataResults>("Data/GetData/" + filter.DataRequestKey, filter);
            }

            else
            {
                // special case for Custom Queries
                return Http.PostAsync<DataResults>("Data/Query", filter);

            }
        }

        /// <summary>
        /// Same as the two-argument Query: the first page of 100 rows with the given filters.
        /// </summary>
        public Task<DataResults> GetData(string repoName, List<FieldFilterInfo> filters)
        {
            var request = new DataRequestFilter {DataRequestKey = repoName, NumberPerPage = 100, PageNumber = 1};
            // The filters are appended to the list the new request already carries, rather than
            // assigned as the paged Get does.
            request.Filters.AddRange(filters);
            return Query(request);
        }

        /// <summary>
        /// A call with only a name and filters binds here, not to the overload below, because C#
        /// prefers the candidate that needs no default arguments.
        /// </summary>
        public Task<DataResults> Query(string repoName, List<FieldFilterInfo> filters)
        {
            var request = new DataRequestFilter { DataRequestKey = repoName, NumberPerPage = 100, PageNumber = 1 };
            request.Filters.AddRange(filters);
            return Query(request);
        }

        public Task<DataResults> Query(string repoName, List<FieldFilterInfo> filters, int numberPerPage = 100, int pageNumber = 1)
        {
            var request = new DataRequestFilter { DataRequestKey = repoName, NumberPerPage = numberPerPage, PageNumber = pageNumber};
            request.Filters.AddRange(filters);
            return Query(request);
        }

        /// <summary>
        /// Builds its single filter with FieldFilterInfo.EqualsValue from the field name and value,
        /// then sends it through the same routing as the other Query overloads.
        /// </summary>
        public Task<DataResults> Query(string repoName, string fieldName, object value, int numberPerPage = 100, int pageNumber = 1)
        {
            var request = new DataRequestFilter { DataRequestKey = repoName, NumberPerPage = numberPerPage, PageNumber = pageNumber };
            request.Filters.Add(FieldFilterInfo.EqualsValue(fieldName, value));
            return Query(request);
        }
        #endregion


        

        /// <summary>
        /// Links a server key (sent as ALDANIXKey) to a client key. SyncFileLocation also gets the
        /// repository name. Returns true whenever the put does not throw.
        /// </summary>
        public async Task<bool> UpsertClientKey(RepositoryItemKeyInfo info)
        {
            // Every value is sent as a string, and RepoName fills both EntityName and
            // SyncFileLocation.
            var seg = new Dictionary<string, string>
                      {
                          { "EntityName", info.RepoName },
                          { "ClientName", info.ClientName },
                          { "ALDANIXKey", info.Key},
                          { "ClientKey", info.ClientKey},
                          {"SyncFileLocation", info.RepoName}
                      };

            string url = "LimsConnect/UpsertClientKey";

            // An error from the put surfaces as an exception; this method never returns false.
            await Http.PutAsync(url, seg);
            return true;
        }

        /// <summary>
        /// Puts the item, turned into a JObject, to Entity/{repoName}; the exact names Reporting
        /// and Report (case-sensitive) go to the reporting route instead.
        /// </summary>
        public Task<T> EntityUpdate<T>(string repoName, object item)
        {
            string url = $"Entity/{repoName}";
            if (repoName == "Reporting" || repoName == "Report")
            {
                url = $"Reporting/AddReportInfoFromClient";
            }
            // JObject.FromObject uses the default Json.NET serializer, not the JSON helper the
            // paged Get uses.
            var jo = JObject.FromObject(item);
            return Http.PutAsync<T>(url, jo);
        }

        /// <summary>
        /// Upsert
        /// </summary>
        public Task<T> Upsert<T>(string repoName, object item, bool journalize = true)
        {
            // Default route for every repository except the two reporting names.
            string url = "LimsConnect/Upsert";
            object seg = new object();
            if (repoName == "Reporting" || repoName == "Report")
            {
                url = $"Reporting/AddReportInfoFromClient";
                // Reporting items are posted as they are, without the envelope, so the journalize
                // flag has no effect for them.
                seg = item;
            }
            else
            {
                var jo = JObject.FromObject(item);
                // Other items are wrapped in an envelope: JsonObjectString holds the indented text
                // from JObject.ToString, and RecordJournal comes from bool.ToString, so true is
                // sent as "True".
                seg = new Dictionary<string, string>
                      {
                          { "EntityName", repoName },
                          { "JsonObjectString", jo.ToString()},
                          { "RecordJournal", journalize.ToString() }
                      };
            }
            return Http.PostAsync<T>(url, seg);
        }

        /// <summary>
        /// Writes a value under a name whose first letter follows the object's key casing. A "Key"
        /// property means PascalCase; otherwise a "key" property means camelCase; with neither, the
        /// name is used unchanged. "Key" is checked first, so an object with both uses PascalCase.
        /// Example: "name" on an object with "Key" is written as "Name", replacing it or adding it.
        /// An empty name throws from Substring.
        /// </summary>
        private void UpdateJOValue(JObject objectToupdate, string propertyName, JToken value)
        {
            var first = propertyName.Substring(0, 1);

            bool capsFirst = false;
            string altName = propertyName;

            if (objectToupdate.ContainsKey("Key"))
            {
                capsFirst = true;
            }
            else if (objectToupdate.ContainsKey("key"))
            {
                capsFirst = false;
            }
            else
            {
                if (objectToupdate.ContainsKey(propertyName))
                {
                    objectToupdate[propertyName] = value;
                    return;
                }
                else
                {
                    objectToupdate.Add(propertyName, value);
                    return;
                }
            }

            if (capsFirst)
            {
                altName = first.ToUpper() + propertyName.Substring(1);
            }
            else
            {
                altName = first.ToLower() + propertyName.Substring(1);
            }

            if (objectToupdate.ContainsKey(altName))
            {
                objectToupdate[altName] = value;
                return;
            }
            else
            {
                objectToupdate.Add(altName, value);
                return;
            }

        }

        /// <summary>
        /// The cast to object makes the call bind to the object overload; without it, this more
        /// specific overload would be chosen again and recurse forever.
        /// </summary>
        public Task<T> Upsert<T>(string repoName, T item, bool journalize = true)
        {
            return Upsert<T>(repoName, (object)item, journalize);
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Runs only once. The references live in Common, so clearing them, including Http, affects
        /// every holder of the section APIs; they are cleared only while this Api is the current one.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only Admins, Users, TestOrders, Api, Http and CurrentUser are cleared; the other
                // section slots stay in Common, and the connector reference is only set to null.
                if (disposing && Common.Api == this)
                {
                    Common.Admins = null;
                    Common.Users = null;
                    Common.TestOrders = null;
                    Common.Api = null;
                    Common.Http = null;
                    CurrentUser = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Calls Dispose(false), which clears nothing, because clearing requires disposing to be
        /// true.
        /// </summary>
        ~Api()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public virtual void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion




    }
}
