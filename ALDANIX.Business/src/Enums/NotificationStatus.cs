namespace ALDANIX.Business.Enums
{
    /// <summary>
    /// Pending is zero, so a notification with an unset status reads as Pending.
    /// </summary>
    public enum NotificationStatus
    {
        Pending,

        /// <summary>
        /// Notification has been sent
        /// </summary>
        Sent,

        /// <summary>
        /// Notification has been deleted
        /// </summary>
        Retired,

     
        /// <summary>
        /// This status is temporary usage and will assist the notification in processing by preventing the possibility of a notification being sent more than once due to an automatic or manual trigger.
        /// </summary>
        InProcess
    }
}
