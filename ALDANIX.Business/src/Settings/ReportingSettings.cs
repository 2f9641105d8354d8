/*
 * Holds reporting configuration as mostly string values, with a flag that parses the journalizing
 * setting each time it is read.
 */
using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Settings
{
    public class ReportingSettings
    {
        public string ServiceToUse { get; set; }
        public string LocalReportStorageLocation { get; set; }
        public string ReportStorageLocation { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Key { get; set;}

        public string JournalizeReports { get; set; }

        public bool CanJournalize 
        {
            get {
                // A null string gives false, "true" or "false" match in any case, and any other
                // text throws FormatException on every read.
                return (Convert.ToBoolean(JournalizeReports));
            }
        }

        /// <summary>
        /// Keys compare case-insensitively under the current culture, so "Timeout" and "timeout"
        /// name the same entry.
        /// </summary>
        public Dictionary<string, string> ReportingServiceSettings { get; set; } =
            new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);

        public string QueueWorkerThreads { get; set; } = "10";  //Default to 10
    }
}
