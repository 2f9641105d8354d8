/*
 * Holds process-wide state for the connector. The core connection, sync settings and key name are
 * set by DataSynchronizer.Setup. AppSettings is read from a JSON file in the application base
 * directory on first access and kept for the rest of the process. If the file does not exist, a
 * default settings object is written to that path and used.
 */
using System.IO;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business;
using ALDANIX.Business.Settings;

namespace ALDANIX.EvlaTra
{
    internal
        static class Globals
    {
        private static AppSettings _settings;
        const string SettingsFileName = "ALDANIX.Precision.Settings.Json";

        public static ICoreConnection Core { get; set; }
        public static SyncSettings SyncSettings { get; set; }
        
        public static string KeyName { get; set; }
        
        /// <summary>
        /// Loaded once on first read, so later changes to the file are not seen.
        /// </summary>
        public static AppSettings Settings
        {
            get
            {
                if (_settings == null)
                {
                    _settings = LoadSettings();
                }

                return _settings;
            }
        }
        private static AppSettings LoadSettings()
        {
            var settingsLocation = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, SettingsFileName);

            var settings = new AppSettings();
            if (File.Exists(settingsLocation))
            {
                settings = FileCache.LoadFromFile<AppSettings>(settingsLocation);
            }
            else
            {
                FileCache.DumpToFile(settingsLocation, settings);
            }

            return settings;
        }
    }


    /// <summary>
    /// LimsPass is stored encoded and is decoded by TK5Cryptography each time a session logs in or
    /// a script runs. ReadConnectionString is either a SQL Server connection string or, when it
    /// starts with "http", the read service URL.
    /// </summary>
    internal class AppSettings
    {
        public string LimsUser { get; set; }
        public string LimsPass { get; set; }
        public string ReadConnectionString { get; set; }
        public string WriteServiceLocation { get; set; }
        public string DeleteLateriConnectDB { get; set; }
        public string ReportStorageLocation { get; set; }
        public string SupportEmailAddress { get; set; }
        
    }

}
