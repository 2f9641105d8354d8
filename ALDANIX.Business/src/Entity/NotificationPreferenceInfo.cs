/*
 * Holds one user's setting for a notification type and event: whether it is on, how often it is
 * sent, the preferred time and weekday, and who receives it. Every property carries NoJournal.
 */
using System;
using System.Collections.Generic;
using ALDANIX.Business.Enums;

namespace ALDANIX.Business.Entity
{
    public class NotificationPreferenceInfo : EntityRecord
    {
        [NoJournal]
        public string UserKey { get; set; }

        [NoJournal]
        public bool Enabled { get; set; }

        [NoJournal]
        public NotificationFrequency Frequency { get; set; }

        [NoJournal]
        public DateTime PreferedTime { get; set; }

        /// <summary>
        /// Defaults to Monday when unset.
        /// </summary>
        [NoJournal]
        public DayOfWeek PreferedDayOfWeek { get; set; } = DayOfWeek.Monday;
        
        [NoJournal]
        public NotificationType Type { get; set; }
        
        [NoJournal]
        public NotificationEvent Event { get; set; }
        
        [NoJournal]
        public List<TestOrderRecipient> Recipients { get; set; }
    }
}
