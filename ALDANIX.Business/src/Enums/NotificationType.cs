using System.ComponentModel.DataAnnotations;

namespace ALDANIX.Business.Enums
{
    /// <summary>
    /// Email is zero, so an unset notification type defaults to Email.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Notification will not be sent if Email ID is null or empty
        /// </summary>
        [Display(Name = "Email")]
        Email = 0,

        [Display(Name = "SMS")]
        SMS = 1
    }
}
