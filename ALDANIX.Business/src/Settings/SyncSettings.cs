/*
 * Holds settings for a synchronization service: cache and journal folders, error email, sync
 * interval and batch size, source and target extension service settings, core connection details,
 * Slack posting and the list of synchronizer clients. Load copies every value from another
 * instance, lowercasing CoreLocation and passing CorePass through TK5Cryptography.DecodeString
 * when it holds more than three '!' characters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALDANIX.Business.Encryption;

namespace ALDANIX.Business.Settings
{
    public class SyncSettings
    {
        #region Cache

        public string CacheLocation { get; set; } = @"C:\temp";

        #endregion

        #region Journal

        public int LimsSessionCount { get; set; } = 10;
        public string JournalLocation { get; set; } = @"C:\temp\Journal";

        #endregion

        #region Error Email

        public string ExtensionServiceEndpoint { get; set; } = "https://build.service.example/ext/api";

        public string ErrorEmail { get; set; } = "errors@support.example";
        public string ErrorEmailFailAfter { get; set; } = "15";

        #endregion

        #region Sync

        public int SyncIntervalInMinutes { get; set; } = 1;
        /// <summary>
        /// Backing field for CoreLocation; it starts empty so the getter's ToLower never sees null
        /// before the first assignment.
        /// </summary>
        private string _coreLocation = String.Empty;
        public List<SyncClientInfo> Synchronizers { get; set; } = new List<SyncClientInfo>();

        public int NumberToSyncAtOneTime { get; set; } = 10;

        public bool OutcomeShowAlways { get; set; }

        public GenericExtensionServiceSettings GetDataFrom { get; set; }

        public GenericExtensionServiceSettings SendDataTo { get; set; }


        #endregion

        #region Starting Values

        public DateTime Stamp { get; set; }

        #endregion

        #region Synchronizers

        /// <summary>
        /// Lowercased on both write and read, so setting "C:\Core" reads back "c:\core"; assigning
        /// null throws, since the setter calls ToLower on the value.
        /// </summary>
        public string CoreLocation
        {
            get { return _coreLocation.ToLower(); }
            set { _coreLocation = value.ToLower(); }
        }

        public string CoreUser { get; set; }
        public string CorePass { get; set; }

        #endregion



        #region Slack

        public string SlackHook { get; set; } = "https://hooks.slack.com/services/SLACK_WEBHOOK_PLACEHOLDER";
        public string SlackChannelName { get; set; } = "loggin";
        public string SlackUserName { get; set; } = "";

        public bool SlackPostable { get; set; }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Loads the specified settings into our settings object. 
        /// </summary>
        /// <param name="settings">The settings.</param>
        public void Load(SyncSettings settings)
        {
            // Copies each public setting from the source; reference values such as GetDataFrom,
            // SendDataTo and Synchronizers are shared with it, not cloned, so later changes to
            // that list show in both objects.
            CacheLocation = settings.CacheLocation;
            LimsSessionCount = settings.LimsSessionCount;
            JournalLocation = settings.JournalLocation;

            ExtensionServiceEndpoint = settings.ExtensionServiceEndpoint;

            ErrorEmail = settings.ErrorEmail;
            ErrorEmailFailAfter = settings.ErrorEmailFailAfter;

            GetDataFrom = settings.GetDataFrom;
            SendDataTo = settings.SendDataTo;
            SyncIntervalInMinutes = settings.SyncIntervalInMinutes;

            Stamp = settings.Stamp;

            CoreLocation = settings.CoreLocation.ToLower();
            CoreUser = settings.CoreUser;
            CorePass = settings.CorePass;

            NumberToSyncAtOneTime = settings.NumberToSyncAtOneTime;
            OutcomeShowAlways = settings.OutcomeShowAlways;

            SlackHook = settings.SlackHook;
            SlackChannelName = settings.SlackChannelName;
            SlackUserName = settings.SlackUserName;
            SlackPostable = settings.SlackPostable;

            Synchronizers = settings.Synchronizers;

            // Runs after CorePass is copied, so it tests the source's value: one with four or more
            // '!' characters is replaced by the result of TK5Cryptography.DecodeString, one with
            // three or fewer is kept as is. CorePass must not be null here or Count throws.
            if (CorePass.Count(p => p == '!') > 3)
                CorePass = TK5Cryptography.DecodeString(CorePass);

        }

        /// <summary>
        /// Dump this instance.
        /// </summary>
        public void Dump()
        {
        }

        #endregion
        
    }


    /// <summary>
    /// Describes one synchronizer client: its name, DLL file name, namespace and journal folder.
    /// </summary>
    public class SyncClientInfo
    {
        public string Name { get; set; }
        public string DLLFileName { get; set; }
        public string Namespace { get; set; }
        public string JournalFolder { get; set; }

    }


}
