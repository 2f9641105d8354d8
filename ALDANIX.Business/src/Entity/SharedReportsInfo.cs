using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Entity
{
    public class SharedReportsInfo: EntityRecord
    {
        public List<string> ReportKeys { get; set; } = new List<string>();
        public string SharedByUserKey { get; set; }
        public string SharedByUserName { get; set; }
        /// <summary>
        /// Unlike ReportKeys, this list has no initialiser and is null until assigned.
        /// </summary>
        public List<string> SharedToEmails { get; set; }
        public DateTime Expired { get; set; }
        public string Comment { get; set; }
        public string Password { get; set; }
        public string SharedToUser { get; set; } //allowed user to view shared reports
        /// <summary>
        /// Counters start at zero and are only raised by code that uses this class.
        /// </summary>
        public int ValidatePasswordCount { get; set; } //Number of tries password is validated
        public int DownloadReportCount { get; set; } //Number of tries a shared by external user downloads report
    }
}
