/*
 * A user's profile as returned to the client: the same editable fields as the profile request,
 * plus associated facilities, roles, and key-value option lists for notification frequencies,
 * types and events.
 */
using System.Collections.Generic;
using ALDANIX.Business.Request;

namespace ALDANIX.Business.Responses
{
    public class UserProfileResponse
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string UserTitle { get; set; }

        public string EmailAddress { get; set; }

        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string County { get; set; }
        public string ZipCode { get; set; }

        public string PhoneMain { get; set; }
        public string Fax { get; set; }

        public string Department { get; set; }

        public List<Dictionary<string, string>> AssociatedFacilities { get; set; }

        public List<string> Roles { get; set; }

        public NotificationSettings NotificationSettings { get; set; }
        public List<KeyValuePair<string, object>> NotificationFrequencies { get; set; }
        public List<KeyValuePair<string, object>> NotificationTypes { get; set; }
        public List<KeyValuePair<string, object>> NotificationEvents { get; set; }
        /// <summary>
        /// Recipients alone starts as an empty list; every other collection here is null until set.
        /// </summary>
        public List<object> Recipients { get; set; } = new List<object>();
    }
}
