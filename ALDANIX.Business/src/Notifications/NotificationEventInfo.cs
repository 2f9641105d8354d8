/*
 * Pairs a notification event with an AdminOnly flag.
 */
using ALDANIX.Business.Enums;

namespace ALDANIX.Business.Notifications
{
    public class NotificationEventInfo
    {
        public NotificationEvent Event { get; set; }
        public bool AdminOnly { get; set; }
    }
}
