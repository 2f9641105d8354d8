/*
 * Holds the process-wide settings read from AppSettings.Json, plus shared JSON helpers.
 * LoadSettings fills the private AllSettings, and the Settings and Repositories getters read
 * through it. LoadSettings must therefore run before either getter is used, or they throw on a
 * null AllSettings. Serialize and Deserialize wrap Newtonsoft.Json, and Slack is one shared
 * instance that other code posts messages to.
 */
using System.Reflection;
using ALDANIX.Business;
using ALDANIX.Business.Settings;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;




namespace ALDANIX.Core.Config
{
    public static class Common
    {
        private const string SettingsFileName = "AppSettings.Json";
        private static CoreSettingsAll AllSettings { get; set; }
        public static CoreSettings Settings
        {
            get
            {
                return AllSettings.CoreSettings;
            }
        }
        public static Dictionary<string, string> Repositories
        {
            get
            {
                return AllSettings.Repositories;
            }
        }

        public static string AppPath
        {
            get
            {
                // CodeBase is a URI, so on Windows GetDirectoryName yields a path such as
                // file:\C:\app. Dropping the six characters of the file:\ prefix leaves C:\app.
                string dllpath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
                if (dllpath.StartsWith(@"file:\"))
                {
                    dllpath = dllpath.Substring(6);
                }

                return dllpath;
            }
        }


        public static CoreSettingsAll LoadSettings()
        {
            // The settings file is looked up in the AppDomain base directory, not in AppPath.
            var settingsFullPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SettingsFileName);

            if (File.Exists(settingsFullPath))
            {
                // An existing file replaces AllSettings wholesale, discarding anything loaded
                // earlier.
                AllSettings = FileCache.LoadFromFile<CoreSettingsAll>(settingsFullPath);
            }
            else
            {
                // With no settings file, the current AllSettings is written out and returned; on a
                // first run a default instance is created first.
                if (AllSettings == null)
                {
                    AllSettings = new CoreSettingsAll();
                }
                FileCache.DumpToFile(settingsFullPath, AllSettings);
            }

            return AllSettings;

        }

		public static T Deserialize<T>(string dataString)
		{
			return JsonConvert.DeserializeObject<T>(dataString);

		}

		public static string Serialize(object obj)
		{
			// Output is indented, and dates are written in ISO format after conversion to UTC.
			return JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented,

				new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.IsoDateFormat, DateTimeZoneHandling = DateTimeZoneHandling.Utc });

		}

        public static SlackService Slack { get; set; } = new SlackService(null);

    }
}
