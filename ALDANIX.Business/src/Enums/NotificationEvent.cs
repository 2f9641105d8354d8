/*
 * Lists the events a notification can be raised for; each Display name gives the on-screen label,
 * and the explicit numbers fix each member's value.
 */
using System.ComponentModel.DataAnnotations;

namespace ALDANIX.Business.Enums
{
    public enum NotificationEvent
    {
        [Display(Name = "New Report is available")]
        NewReportAvailable = 0,

        [Display(Name = "Sample received by Lab")]
        SampleReceivedByLab = 1,

        /// <summary>
        /// Send notification daily
        /// </summary>
        [Display(Name = "Daily summary Report")]
        DailySummary = 2
    }

}
