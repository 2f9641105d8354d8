/*
 * Wraps the core server's JSON-over-HTTP interface for the program's screens. Settings must be
 * assigned before any call, because every URL is built from CoreLocation. Login posts the
 * credentials once, and Get and Send log in first if that has not happened yet. Each request uses
 * a fresh client that shares the static cookie jar, so the session cookie from login goes with
 * every later call. The typed wrappers only choose a path, an HTTP verb and a result type over Get
 * and Send.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Threading.Tasks;
using ALDANIX.Business;
using ALDANIX.Business.Dashboard;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Enums;
using ALDANIX.Business.Request;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using Newtonsoft.Json;

namespace ALDANIX.AdminApplication
{
    /// <summary>
    /// The program's client of the core. It logs in at LoginPage/SyncLogin and keeps the session
    /// cookie in one jar shared by every request, as LimsConnect's CoreConnector does.
    /// </summary>
    public static class ALDANIXService
    {
        public class UserResults
        {
            public long TotalItems { get; set; }
            public List<UserInfo> Data { get; set; } = new List<UserInfo>();
        }

        private static readonly CookieContainer CookieJar = new CookieContainer();
        /// <summary>
        /// Set only after a successful login, so a failed login is tried again on the next request.
        /// </summary>
        private static bool _isLoggedIn;

        /// <summary>
        /// CoreLocation, CoreUser and CorePass come from the program's settings file.
        /// </summary>
        public static SyncSettings Settings { get; set; }

        public static void Login()
        {
            var req = new LoginRequest { UserName = Settings.CoreUser, Password = Settings.CorePass };
            var result = JsonConvert.DeserializeObject<LoginResponse>(Client().UploadString(Url("LoginPage/SyncLogin"), "POST", JsonConvert.SerializeObject(req)));
            // A refused login throws here and leaves _isLoggedIn false.
            if (result.Result != LoginResult.Success)
                throw new Exception($"Could not login to the Core Server! ({result.ResultString})");
            _isLoggedIn = true;
        }

        /// <summary>
        /// A CoreLocation of X and a path of Entity/GetAll/Form give X/Entity/GetAll/Form, so
        /// CoreLocation should not end with a slash.
        /// </summary>
        private static string Url(string path) => $"{Settings.CoreLocation}/{path}";

        /// <summary>
        /// A new client is built per request and only the cookie jar is shared between them;
        /// caching is turned off so every read reaches the core.
        /// </summary>
        private static WebClientEx Client() => new WebClientEx(CookieJar)
        {
            Encoding = Encoding.UTF8,
            CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore),
            Headers = { { "Cache-Control", "no-cache" }, { "Content-Type", "application/json" } },
            Timeout = 120000
        };

        private static T Get<T>(string path)
        {
            if (!_isLoggedIn) Login();
            // Transport and HTTP errors from DownloadString are not caught here and reach the
            // caller.
            return JsonConvert.DeserializeObject<T>(Client().DownloadString(Url(path)));
        }

        private static T Send<T>(string method, string path, object body)
        {
            if (!_isLoggedIn) Login();
            // A null body is serialized as the JSON text null, which MoveReportToS3 relies on.
            return JsonConvert.DeserializeObject<T>(Client().UploadString(Url(path), method, JsonConvert.SerializeObject(body)));
        }

        /// <summary>
        /// A null result from the core becomes an empty list, so callers can iterate without
        /// checking.
        /// </summary>
        public static List<T> GetAll<T>(string repo) => Get<List<T>>($"Entity/GetAll/{repo}") ?? new List<T>();

        public static T GetEntity<T>(string repo, string key) => Get<T>($"Entity/{repo}/{key}");

        /// <summary>
        /// Stores the entity in the repository; false when the core refuses it.
        /// </summary>
        public static bool UpdateEntity(string repo, object entity)
        {
            try
            {
                // The response is read as a plain object and ignored; only whether the call threw
                // matters.
                Send<object>("PUT", $"Entity/{repo}", entity);
                return true;
            }
            catch (WebException exc)
            {
                Console.WriteLine($"UpdateEntity({repo}): {exc.Message}");
                return false;
            }
        }

        public static List<FacilityInfo> GetAllFacilities() => GetAll<FacilityInfo>("Facility");

        /// <summary>
        /// Asks for one page holding up to int.MaxValue rows, so every user comes back in a single
        /// response.
        /// </summary>
        public static UserResults GetUsers() => Send<UserResults>("POST", "Data/GetData/Users", new DataRequestFilter { DataRequestKey = "Users", PageNumber = 1, NumberPerPage = int.MaxValue });

        public static UserInfo UpdateUser(UserInfo user) => Send<UserInfo>("POST", "Admin/User", user);

        public static List<FormInfo> GetAllForms() => GetAll<FormInfo>("Form");

        public static List<FormModelInfo> GetAllModels() => GetAll<FormModelInfo>("FormModel");

        public static FormModelInfo GetModel(string key) => GetEntity<FormModelInfo>("FormModel", key);

        public static bool UpdateDataRequest(ALDANIX.Business.DataRequest.DataRequest request) => UpdateEntity("DataRequest", request);

        public static bool UpdateGridView(GridViewInfo grid) => UpdateEntity("GridView", grid);

        public static DashboardPageInfo GetDashboardPageInfo() => Get<DashboardPageInfo>("DashboardPage");

        public static DashboardPageInfo UpdateDashboardPageInfo(DashboardPageInfo page) => Send<DashboardPageInfo>("PUT", "DashboardPage", page);

        public static string GetRoleDetails(string key) => Get<string>($"Admin/RoleDetails/{key}");

        public static Task<IEnumerable<ReportInfo>> GetReportsForMigration(DateTime startDate, DateTime endDate) =>
            Task.Run(() => (IEnumerable<ReportInfo>)Send<List<ReportInfo>>("POST", "Reporting/GetReportsForMigration", new { StartDate = startDate, EndDate = endDate }));

        /// <summary>
        /// The core moves the report's file to S3 storage and says whether it did.
        /// </summary>
        public static Task<(bool, string)> MoveReportToS3(string key) => Task.Run(() =>
        {
            var result = Send<MessageResponse>("POST", $"Reporting/MoveReportToS3/{key}", null);
            return (result.IsGood, result.Message);
        });
    }
}
