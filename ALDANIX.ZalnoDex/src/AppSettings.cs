/*
 * Carries the LIMS login, service address, watch folder, database connection and support email
 * values that other classes read through Globals.Settings.
 */
using ALDANIX.Business.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ALDANIX.ZalnoDex
{
    class AppSettings
    {
        const string SettingsFileName = "ALDANIX.ZalnoDex.Settings.Json";

        public string LimsUser { get; set; }
        public string LimsPass { get; set; }
        public string LimsServiceLocation { get; set; }
        public string ReportWatchDirectory { get; set; }
        public string DbConnectionString { get; set; }
        public string SupportEmailAddress { get; set; }

     

        /// <summary>
        /// Only the three LIMS values get defaults here; the other four properties stay null until
        /// assigned.
        /// </summary>
        internal AppSettings()
        {
           LimsUser = "SYSTEM";
           LimsPass = "";
           LimsServiceLocation = "http://lims-server.example:56204";
        }
    }
}
