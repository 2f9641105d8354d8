/*
 * Holds one notification rule: whether it is on, its frequency, type and event, who receives it,
 * and a preferred send time and weekday.
 */
using ALDANIX.Business.Enums;
using System;
using System.Collections.Generic;

namespace ALDANIX.Business
{
    public class NotificationPreferences
    {
        public bool Enabled { get; set; }

        public NotificationFrequency Frequency { get; set; }

        public NotificationType Type { get; set; }

        public NotificationEvent Event { get; set; }

        public List<TestOrderRecipient> Recipients { get; set; }

        /// <summary>
        /// Defaults to 07:00 on 1 January of year 1, the earliest date DateTime allows.
        /// </summary>
        public DateTime PreferedTime { get; set; } = new DateTime(1, 1, 1, 7, 0, 0);

        public DayOfWeek PreferedDayOfWeek { get; set; } = DayOfWeek.Monday;
    }
}
