/*
 * Profile fields a user submits: name, title, email, address, phones, department and notification
 * preferences.
 */
namespace ALDANIX.Business.Request
{
    using Entity;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class UserProfileRequest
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

        public NotificationSettings NotificationSettings { get; set; }
    }

    /// <summary>
    /// Wraps the user's notification preference list; Notifications is a public field, not a
    /// property, and starts as an empty list.
    /// </summary>
    public class NotificationSettings
    {
        public List<NotificationPreferenceInfo> Notifications = new List<NotificationPreferenceInfo>();
    }
    
}
