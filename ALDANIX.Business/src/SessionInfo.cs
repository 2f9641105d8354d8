/*
 * Session record: ids, the user and an optional admin user, start and last-action times, and the
 * user's reported local time and time-zone strings.
 */
using Newtonsoft.Json;
using System;

namespace ALDANIX.Business
{
    public class SessionInfo
    {

        public string SessionId { get; set; }
        public string UserName { get; set; }
        public UserInfo User { get; set; }
        public UserInfo AdminUser { get; set; }

        public DateTime SessionStart { get; set; }
        public DateTime LastActionStamp { get; set; }

        /// <summary>
        /// Reads through to User, so User must be set; with User null this getter throws
        /// NullReferenceException.
        /// </summary>
        public DateTime UserLastLoginDate => User.LastLoginDate;

        public string UserLocalTime { get; set; }
        public string UserLocalTimeZone { get; set; }
        public string UserLocalTimeZoneId { get; set; }
    }
}
