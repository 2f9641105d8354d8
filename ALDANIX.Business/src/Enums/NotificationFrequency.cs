using System.ComponentModel.DataAnnotations;

namespace ALDANIX.Business.Enums
{
    /// <summary>
    /// Values are explicit; Immediately is zero and is the default for an unset frequency.
    /// </summary>
    public enum NotificationFrequency
    {
        /// <summary>
        /// Notification will be sent immediately by event
        /// </summary>
        [Display(Name = "Immediately")]
        Immediately = 0,

        [Display(Name = "Once a day")]
        OnceADay = 1,

        /// <summary>
        /// Notification will be sent by this option. Daily and Weekly notifications will looks simily
        /// </summary>
        [Display(Name = "Once a week")]
        OnceAWeek = 2
    }
}
