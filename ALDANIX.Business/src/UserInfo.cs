/*
 * Holds a user account's profile, contact data, status, login and password fields, and its
 * associations to facilities, contacts and epi areas, plus embedded role, preference and
 * notification objects. Its logic is limited to derived display strings: names, comma-joined
 * association lists, and names read through the requested organization and the default role.
 * UserTodayLocalTime adjusts today's date using a client time string stored in
 * AdditionalInformation, and Clone makes a shallow copy. Most lists start empty through
 * initializers, while object-typed members stay null until assigned.
 */
using ALDANIX.Business.Entity;
using ALDANIX.Business.Enums;
using ALDANIX.Business.Helpers;
using ALDANIX.Business.Request;
using ALDANIX.Business.SupportClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALDANIX.Business
{
    public class UserInfo : EntityRecord
    {
        public UserInfo()
        {
        }

        /// <summary>
        /// Alias for the inherited Stamp; reading or writing either one touches the same value.
        /// </summary>
        public DateTime LastUpdateStamp
        {
            get => Stamp;
            set => Stamp = value;
        }


        public string TempPassword { get; set; }


        public string UserName { get; set; }
        /// <summary>
        /// Joins first and last name with one space and leaves out MiddleName. With both names null
        /// the result is " ", so it is never null or empty.
        /// </summary>
        public string FullName { get { return FirstName + " " + LastName; } }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string AddressingName
        {
            get
            {
                // Because FullName is never empty, this line always takes FullName. With only a
                // first name set, the result ends in a trailing space.
                var name = string.IsNullOrEmpty(FullName) ? FirstName + " " + LastName : FullName;

                // UserName replaces the name only when both parts are null or empty; if just one
                // is missing, a leading or trailing space remains.
                if (string.IsNullOrEmpty(LastName) && string.IsNullOrEmpty(FirstName))
                {
                    name = UserName;
                }

                return name;
            }
        }

        public string OrganizationKey { get; set; }
        public string OrganizationText { get; set; }

        public string FacilityKey { get; set; }
        public string FacilityName { get; set; }

        public string EmailAddress { get; set; }

        public bool IsExpired { get; set; }

        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string County { get; set; }
        public string ZipCode { get; set; }
        public string PhoneMain { get; set; }
        public string PhoneOther { get; set; }
        public string Fax { get; set; }
        public string NPINumber { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue; SessionInfo exposes it as
        /// UserLastLoginDate.
        /// </summary>
        public DateTime LastLoginDate { get; set; }
        public List<string> Roles { get; set; } = new List<string>();
        public bool RetiredByInactivity { get; set; }
        public bool OnInactivityGracePeriod { get; set; }
        public UserType UserType { get; set; }
        public UserStatus Status { get; set; }
        /// <summary>
        /// The name of the Status enum member, or its number when the value has no name.
        /// </summary>
        public string StatusString => Status.ToString();
        public string LimsUserId { get; set; }
        public string PhysicianKey { get; set; }
        public string Password { get; set; }        
        public string PasswordConfirmation { get; set; }
        public string EpiState { get; set; }
        public bool AllowLogin { get; set; }
        public bool AlwaysSkip2FA { get; set; }
        public int FailedLoginAttempts { get; set; }
        public bool MustChangePassword { get; set; }

        /// <summary>
        /// The association lists start empty, so Add works on a new instance.
        /// </summary>
        public List<string> AssociatedContacts { get; set; } = new List<string>();
        public List<string> AssociatedUsers { get; set; } = new List<string>();
        public List<string> AssociatedFacilities { get; set; } = new List<string>();
        public List<string> AssociatedEpiFacilities { get; set; } = new List<string>();
        public List<string> AssociatedParentFacilities { get; set; } = new List<string>();
        public List<string> AssociatedEpiPrograms { get; set; } = new List<string>();
        public List<string> AssociatedEpiCounties { get; set; } = new List<string>();
        public List<string> AssociatedEpiCities { get; set; } = new List<string>();
        /// <summary>
        /// Marked Obsolete, so any use raises a compiler warning; AssociatedEpiStatesString still
        /// reads it.
        /// </summary>
        [Obsolete("will be removed after admin app update")]
        public List<string> AssociatedEpiStates { get; set; } = new List<string>();
        public bool PrivacyPolicy { get; set; }
        public bool OtherPolicy { get; set; }
        public bool Hipaa { get; set; }
        public bool TermsOfUse { get; set; }

        public List<string> TestsRequested { get; set; } = new List<string>();
        public string RequestedOrganizationKey { get; set; }
        public FacilityInfo RequestedOrganization { get; set; }
        /// <summary>
        /// Null when RequestedOrganization is null. DefaultRoleName below follows the same rule
        /// with DefaultRole.
        /// </summary>
        public string RequestedOrganizationName => RequestedOrganization?.Name;
        public string DefaultRoleKey { get; set; }

        public string DefaultRoleName => DefaultRole?.Name;
        public RoleInfo DefaultRole { get; set; }
        public PasswordPolicy PasswordPolicy { get; set; }
        /// <summary>
        /// Starts empty; UserTodayLocalTime looks for the "UserLocalTime" entry here.
        /// </summary>
        public Dictionary<string, string> AdditionalInformation { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// This property and the next three are skipped by Json.NET. Each returns "" for a null
        /// list and otherwise joins the items with ", ", so ["A","B"] gives "A, B" and an empty
        /// list gives "".
        /// </summary>
        [JsonIgnore]
        public string AssociatedEpiStatesString
        {
            get
            {
                if (AssociatedEpiStates == null)
                {
                    return "";
                }
                else
                {
                    return string.Join(", ", AssociatedEpiStates);
                }
            }
        }

        [JsonIgnore]
        public string AssociatedEpiCountiesString
        {
            get
            {
                if(AssociatedEpiCounties == null)
                {
                    return "";
                } else
                {
                    return string.Join(", ", AssociatedEpiCounties);
                }
            }
        }

        [JsonIgnore]
        public string AssociatedEpiCitiesString
        {
            get
            {
                if (AssociatedEpiCities == null)
                {
                    return "";
                }
                else
                {
                    return string.Join(", ", AssociatedEpiCities);
                }
            }
        }

        [JsonIgnore]
        public string AssociatedEpiProgramsString
        {
            get
            {
                if (AssociatedEpiPrograms == null)
                {
                    return "";
                }
                else
                {
                    return string.Join(", ", AssociatedEpiPrograms);
                }
            }
        }

        /// <summary>
        /// Has no JsonIgnore, so Json.NET writes it; it uses the same null and join rules as the
        /// epi strings.
        /// </summary>
        public string TestsString
        {
            get
            {
                if (TestsRequested == null)
                {
                    return "";
                }
                else
                {
                    return string.Join(", ", TestsRequested);
                }
            }
        }

        public bool IsAdmin { get; set; }
        public string UserTitle { get; set; }
        public string SupervisorName { get; set; }
        public string SupervisorEmail { get; set; }
        /// <summary>
        /// UserPreferences and NotificationSettings have no initializer and are null until
        /// assigned.
        /// </summary>
        public UserPreferences UserPreferences { get; set; }
        public DateTime LastPasswordUpdate { get; set; }
        public string Twitter { get; set; }
        public string LinkedIn { get; set; }
        public bool ContactedViaSocMedia { get; set; }
        public string DashboardLayout { get; set; }
        public NotificationSettings NotificationSettings { get; set; }

        /// <summary>
        /// Assumes AdditionalInformation[UserLocalTime] has correct value for timezone of user.
        /// Returns DateTime.Today with user's local time
        /// </summary>
        public DateTime UserTodayLocalTime
        {
            get
            {
                // Without the dictionary or its "UserLocalTime" entry, the server's DateTime.Today
                // is returned unchanged. Otherwise today's date and that string go to
                // ReduceUserTimeZone, and its result is returned.
                if (AdditionalInformation != null && AdditionalInformation.ContainsKey("UserLocalTime"))
                {
                    var userLocalTime = AdditionalInformation["UserLocalTime"];
                    var serverTime = DateTime.Today;
                    var clientTime = serverTime.ReduceUserTimeZone(userLocalTime);
                    return clientTime;
                }
                return DateTime.Today;
            }
        }

        public UserInfo Clone()
        {
            // MemberwiseClone copies fields shallowly. Lists, dictionaries and objects such as
            // DefaultRole are shared, so adding to the clone's Roles also changes the original's.
            var info = (UserInfo)MemberwiseClone();

            return info;
        }

        public override string ToString()
        {
            // A null UserName yields just the fixed label.
            return "UserInfo: - " + UserName;
        }
    }
    /// <summary>
    /// DashboardLayout is dynamic and starts as an empty string; any object can replace it.
    /// </summary>
    public class UserPreferences
    {
        public UserPreferences()
        {
            DashboardLayout = string.Empty;
        }

        public dynamic DashboardLayout { get; set; }

    }


}
