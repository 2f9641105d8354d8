/*
 * Outcome of a login: the result, password change and two-factor flags, failed attempt count,
 * user, navigation menu, announcements and an optional redirect with parameters.
 */
using System.Collections.Generic;
using ALDANIX.Business.Dashboard;
using ALDANIX.Business.Enums;
using Newtonsoft.Json;

namespace ALDANIX.Business.Responses
{
    public class LoginResponse
    {
        public LoginResult Result { get; set; }

        /// <summary>
        /// Gives the enum member name of Result as text.
        /// </summary>
        public string ResultString => Result.ToString();

        public bool MustChangePassword { get; set; }
        public int FailedLoginAttempts { get; set; }

        public bool Required2fa { get; set; }

        public UserInfo User { get; set; }
        public List<MenuItem> NavigationMenu { get; set; }
        public List<AnnouncementInfo> Announcements { get; set; }


        public string RedirectUrl { get; set; }
        public Dictionary<string, object> RedirectParams { get; set; }
    }
}
