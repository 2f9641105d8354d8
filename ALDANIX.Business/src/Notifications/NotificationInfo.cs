/*
 * Describes one notification as an entity record: when to send it, its type, template, recipient,
 * status, event, frequency and the entities it is attached to. The four String properties expose
 * the enum fields as text.
 */
using System;
using System.Collections.Generic;
using ALDANIX.Business.Enums;
using ALDANIX.Business.Entity;
using Newtonsoft.Json;

namespace ALDANIX.Business.Notifications
{
    public class NotificationInfo : EntityRecord
    {
        public Dictionary<string, string> AttachedToEntities { get; set; }

        public DateTime TimeToSend { get; set; }
        public NotificationType Type { get; set; }
        public string Template { get; set; }
        public string SendTo { get; set; }
        public NotificationStatus Status { get; set; }
        public NotificationEvent Event { get; set; }

        [NoJournal]
        public NotificationFrequency Frequency { get; set; }

        public string NotificationPreferenceKey { get; set; }

        public string SendMethod { get; set; }
        public string SendRepo { get; set; }

        [NoJournal]
        public string UserName { get; set; }

        [NoJournal]
        public string FacilityName { get; set; }

        [NoJournal]
        public string SubjectKey { get; set; }

        [NoJournal]
        public string EventString
        {
            // Derived from Event on every read; the empty setter discards any assigned value, so
            // text sent back in never changes Event.
            get => Event.EnumToString();
            set
            {
            }
        }

        [NoJournal]
        public string StatusString
        {
            // Follows the same pattern as EventString, derived from Status; an assigned value is
            // ignored.
            get => Status.EnumToString();
            set
            {
            }
        }
        [NoJournal]
        public string TypeString
        {
            // Derived from Type on every read; an assigned value is ignored.
            get => Type.EnumToString();
            set
            {
            }
        }

        [NoJournal]
        public string FrequencyString
        {
            // Derived from Frequency on every read; an assigned value is ignored.
            get => Frequency.EnumToString();
            set
            {
            }
        }

        [NoJournal]
        public DateTime? PreferedTime { get; set; }
    }
}
