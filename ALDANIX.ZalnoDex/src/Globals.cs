/*
 * Holds process-wide static state. DataSynchronizer.Setup sets Core, SyncSettings and KeyName,
 * while Settings is loaded from a JSON file in the application base directory the first time it is
 * read.
 */
using ALDANIX.Business;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Settings;
using System;
using System.IO;

namespace ALDANIX.ZalnoDex
{
    static class Globals
    {
        private static AppSettings _settings;
        private const string SettingsFileName = "ALDANIX.ZalnoDex.Settings.Json";

        public static ICoreConnection Core { get; set; }
        public static SyncSettings SyncSettings { get; set; }
        public static string KeyName { get; set; }

        public static AppSettings Settings
        {
            get
            {
                // The loaded settings are cached, so the file is read at most once unless the
                // cache is still null.
                if (_settings == null)
                    _settings = LoadSettings();

                return _settings;
            }
        }

        private static AppSettings LoadSettings()
        {
            var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SettingsFileName);
            var settings = new AppSettings();
            if (File.Exists(filePath))
            {
                settings = FileCache.LoadFromFile<AppSettings>(filePath);
            }
            else
            {
                // When the file is missing, a default AppSettings is written to that path and
                // returned, so later runs load it from disk.
                FileCache.DumpToFile(filePath, settings);
            }
            return settings;
        }
    }
}
