/*
 * Records one report share: the report key, who shared it, the recipient emails, an expiry time, a
 * comment and a password.
 */
using ALDANIX.Business;
using System;
using System.Collections.Generic;

namespace ALDANIX.Business
{
    public class SharedReportsInfo : EntityRecord
    {
        public string ReportKey { get; set; }
        public string SharedByUserKey { get; set; }
        public string SharedByUserName { get; set; }
        /// <summary>
        /// No initializer, so this list is null until assigned.
        /// </summary>
        public List<string> SharedToEmails { get; set; }
        public DateTime Expired { get; set; }
        public string Comment { get; set; }
        public string Password { get; set; }
    }
}
