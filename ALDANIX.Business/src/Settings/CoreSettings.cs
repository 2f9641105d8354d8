/*
 * Holds the application's core configuration: paths, session limits, cookie values, nested groups
 * of settings and a few values derived on read. PortalLinks is read lazily from a JSON file named
 * after ClientCode, so ClientCode must be set before the first read, and PortalLinkMain builds on
 * it. Cookie path and domain are lower-cased both when stored and when read, WebSiteLink gains a
 * trailing slash on read, and HotDays and UseTwoFactorAuth parse string-backed values. Load copies
 * a fixed subset of values from another instance through these same accessors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ALDANIX.Business.Enums;
using ALDANIX.Business.Settings;

namespace ALDANIX.Business.Settings
{
    public class CoreSettings
    {
        /// <summary>
        /// Cache for PortalLinks; it stays null until the loader returns a non-null dictionary, so
        /// every read retries the load while it is null.
        /// </summary>
        private Dictionary<string, string> _links;
        private string _webSiteLink;

        public CoreSettings()
        {
            
        }
        public string CoreVersion { get; set; }
        public bool DoImports { get; set; }
     
        public bool UpgradeData { get; set; }

        /// <summary>
        /// Built by its initializer, as are FDASettings, DefaultUser and SlackSettings;
        /// Repositories, SupplyOrder, TestOrder, ReportingSettings and RepositorySettings start
        /// null.
        /// </summary>
        public SSOSettings SSOSettings { get; set; } = new SSOSettings();


        public Dictionary<string,string> PortalLinks
        {
            get
            {
                // Loaded only once: after the first non-null result, later changes to ClientCode
                // or to the file are not picked up. The name is ClientCode plus .PortalLinks in
                // the application folder, so a ClientCode of X reads X.PortalLinks, and a null
                // ClientCode reads .PortalLinks.
                if (_links == null)
                {
                    var filename = Path.Combine(ALDANIX.Business.JSON.CurrentAppPath, ClientCode + ".PortalLinks");

                    _links = ALDANIX.Business.JSON.LoadFromFile<Dictionary<string, string>>(filename);

                }

                return _links;
            }
        }

        public string PortalLinkMain
        {
            get
            {
                // Returns null when no links are loaded; otherwise the file must hold a Main key,
                // because the dictionary indexer throws KeyNotFoundException for a missing key.
                if (PortalLinks == null)
                    return null;

                return PortalLinks["Main"];
            }
        }
        public FDASettings FDASettings { get; set; } = new FDASettings();

        public Dictionary<string,string> Repositories { get; set; }
        public string CacheLocation { get; set; } = "C:\\temp";

        public int LimsSessionCount { get; set; } = 10;

        public string JournalLocation { get; set; } = "C:\\temp\\Journal";
        public LocalRepositorySettings SupplyOrder { get; set; }
        public LocalRepositorySettings TestOrder { get; set; }

        public DefaultUserSettings DefaultUser { get; set; } = new DefaultUserSettings();

        public string ClientCode { get; set; }
        public string _cookiePath = string.Empty;

        /// <summary>
        /// Lower-casing on both get and set keeps reads lower-case even when the public field is
        /// written directly; the setter throws on null because ToLower is called on the value, and
        /// CookieDomain follows the same rule.
        /// </summary>
        public string CookiePath
        {
            get => _cookiePath.ToLower();
            set => _cookiePath = value.ToLower();
        }
        private string _cookieDomain = string.Empty;

        public string CookieDomain
        {
            get => _cookieDomain.ToLower();
            set => _cookieDomain = value.ToLower();
        }

        public string ExtensionServiceEndpoint { get; set; }

        public string SupportEmailAddress { get; set; }

        public string WebSiteLink
        {
            get
            {
                // Null or empty is returned as is; otherwise a missing slash is appended on each
                // read, so a stored portal becomes portal/ while portal/ is returned unchanged.
                if (string.IsNullOrEmpty(_webSiteLink))
                {
                    return _webSiteLink;
                }

                if (!_webSiteLink.EndsWith("/"))
                {
                    return _webSiteLink + "/";
                }
                 
                return _webSiteLink;
            }
            set => _webSiteLink = value;
        }

     

        private string _hotDaysCache = "100";

        public string HotDaysCache { get => _hotDaysCache; set => _hotDaysCache = value; }
        public int HotDays
        {
            get
            {
                // Convert.ToInt32 returns 0 for a null string and throws FormatException for text
                // that is not an integer; the default text 100 gives 100.
                return Convert.ToInt32(HotDaysCache);
            }
        }

        public int ShareReportExpireMinutes { get; set; }

        public bool UseTwoFactorAuth
        {
            get
            {
                
                // bool.TryParse accepts True or False in any letter case; null, empty or other
                // text such as yes leaves usingValue false, so two-factor stays off unless the
                // string parses to true.
                var usingValue = false;
                bool.TryParse(UseTwoFactorAuthString, out usingValue);

                return usingValue;
            }
        }

        public ReportingSettings ReportingSettings { get; set; }

        public string UseTwoFactorAuthString { get; set; }
        public string EncKey { get; set; }
        public string IV { get; set; }
        public RepositorySettings RepositorySettings { get; set; }
        public SlackSettings SlackSettings { get; set; } = new SlackSettings();

        /// <summary>
        /// Copies ten values from settings and leaves every other property, including the nested
        /// settings groups, HotDaysCache, EncKey and IV, unchanged. Cookie values and WebSiteLink
        /// pass through their getters and setters, so they arrive lower-cased and with a trailing
        /// slash. settings must not be null.
        /// </summary>
        public void Load(CoreSettings settings)

        {
            CacheLocation = settings.CacheLocation;
            LimsSessionCount = settings.LimsSessionCount;
            JournalLocation = settings.JournalLocation;
            ExtensionServiceEndpoint = settings.ExtensionServiceEndpoint;
            ClientCode = settings.ClientCode;
            CookiePath = settings.CookiePath;
            CookieDomain = settings.CookieDomain;
            WebSiteLink = settings.WebSiteLink;
            ShareReportExpireMinutes = settings.ShareReportExpireMinutes;
            UseTwoFactorAuthString = settings.UseTwoFactorAuthString;
        }
    }

    public class DefaultUserSettings
    {
        public string UserName { get; set; }
        public string Role { get; set; }
        public string Password { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
    }

    public class FDASettings
    {
        public string Url { get; set; }
        public string Endpoint { get; set; }
        public string AuthorizationKey { get; set; }
        public string AuthorizationUser { get; set; }
    }
    public class GenericExtensionServiceSettings
    {
        public string DLLFileName { get; set; }
        public string Namespace { get; set; }
    }
    public class LocalRepositorySettings
    {
        public bool SendEmailOnNewRecord { get; set; }

        public bool SendEmailOnOldRecord { get; set; }
    }

    public class ProxySettings
    {
        public virtual string Url { get; set; }

        public virtual string UserName { get; set; }

        public virtual string Password { get; set; }
    }

    public class RepositorySettings
    {
        public int HotCacheDays { get; set; }
        public string DatabaseType { get; set; }
        public Dictionary<string,string> DatabaseSetup { get; set; }

    }
    public class SlackSettings
    {
        public bool Enabled { get; set; }
        public string ClientName { get; set; }
        public Uri Hook { get; set; }
        public bool UseProxySettings { get; set; }
        public bool PostMessages { get; set; }
        public bool PostEvents { get; set; }
        /// <summary>
        /// DoPosting and PostErrors start true; the other flags start false.
        /// </summary>
        public bool DoPosting { get; set; } = true;
        public bool PostErrors { get; set; } = true;
    }

    public class SSOSettings
    {
        public bool UseSSO { get; set; }

       public SSORegistrationType SSORegistrationType { get; set; }

       public string IdPMetaDataFile { get; set; }

        public string CoreAddress { get; set; }

        /// <summary>
        /// SSOType and Scope have defaults that apply when nothing sets them; Scope is a
        /// space-separated list of OpenID Connect scopes.
        /// </summary>
        public string SSOType { get; set; } = "Auth0";
        public string SSORedirectLogin { get; set; }
        public string ValidateUrl { get; set; }

        public string LogoutUrl { get; set; }

        public string Scope { get; set; } = "openid profile";

        public string Domain { get; set; }
        public string Audience { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public Dictionary<string,object> Parameters { get; set; } = new Dictionary<string, object>();
    }
}
