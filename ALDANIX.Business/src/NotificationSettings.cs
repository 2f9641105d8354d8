/*
 * Wraps a list of notification rules, which stays null until assigned.
 */
using System.Collections.Generic;

namespace ALDANIX.Business
{
    public class NotificationSettings
    {
        public List<NotificationPreferences> Notifications { get; set; }

        // Constructors
        public NotificationSettings() { }
    }
}
