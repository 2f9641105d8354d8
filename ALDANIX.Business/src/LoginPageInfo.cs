/*
 * Holds login-page content and client-wide portal settings as plain properties, plus two small
 * record types used in its lists. Apart from two computed flags and a few starting values there is
 * no logic, and every other property starts at its type's default. Dictionaries and lists have no
 * initializers, so they are null until assigned.
 */
using ALDANIX.Business.Entity;
using ALDANIX.Business.Enums;
using ALDANIX.Business.Helpers;
using ALDANIX.Business.SupportClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ALDANIX.Business
{
    public class LoginPageInfo
    {
        public string Section1Title { get; set; }
        public string Section1HTMLText { get; set; }
        public string Section2Title { get; set; }
        public string Section2HTMLText { get; set; }
        public string ClientPrimaryColor { get; set; }
        public bool HasPrivacyStatement { get; set; }
        public bool HasTermsConditions { get; set; }
        /// <summary>
        /// True only when the title is non-empty, so a section with HTML text but no title still
        /// reports false. HasSection2 follows the same rule.
        /// </summary>
        public bool HasSection1 => !string.IsNullOrEmpty(Section1Title);
        public bool HasSection2 => !string.IsNullOrEmpty(Section2Title);
        public bool ShowActivateAccountBlock { get; set; }
        public string ActivateAccountBlockText { get; set; }
        public string LabTitle { get; set; }
        public string SiteTitle { get; set; }
        public string SurveyLink { get; set; }
        public string SupportEmailAddress { get; set; }
        public string ErrorEmailAddress { get; set; }
        public string BillingEmailAddress { get; set; }
        /// <summary>
        /// Nullable, so "not set" stays distinct from 0.
        /// </summary>
        public int? NumberOfDaysToKeepLogs { get; set; }
        public bool RememberMe { get; set; }
        public bool TwoFactorOnEveryLogin { get; set; }
        public bool AllowRegistration { get; set; }
        public bool IncludePdfOnRegistration { get; set; }
        public string RegistrationFormKey { get; set; }
        public string RegistrationMessage { get; set; }
        public string RegistrationSuccessMessage { get; set; }
        public bool SendEmailOnEpiApproval { get; set; }
        public bool SendEmailOnEpiApprovalToTheLab { get; set; }
        public bool PortalValidationForNewUsers { get; set; }
        public string VersionService { get; set; }
        public string VersionBusiness { get; set; }
        /// <summary>
        /// Starts at 1200 (20 minutes in seconds) and keeps that value when nothing assigns it.
        /// </summary>
        public int InactivityTimeoutSeconds { get; set; } = 1200;
        /// <summary>
        /// Starts at 120 unless assigned.
        /// </summary>
        public int StillActiveWindowTimeout { get; set; } = 120;
        public string LoginMessage { get; set; }
        public bool ValidateRecordsForDuplication { get; set; }
        public string LogoutUrl { get; set; }
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string RedirectUrl { get; set; } = string.Empty;
        public string CommentNotificationEmail { get; set; }
        public bool AutoCancelOrders { get; set; }
        public int AutoCancelOrdersAfterDays { get; set; }
        public string AutoCancelOrdersComment { get; set; }
        /// <summary>
        /// Both timestamps start at DateTime.MinValue, the earliest representable date, until
        /// assigned.
        /// </summary>
        public DateTime DailyNotificationPreferredTime { get; set; } = DateTime.MinValue;
        public DateTime LastDailyNotificationStamp { get; set; } = DateTime.MinValue;
        public int ShareReportToUserExpireMinutes { get; set; }
        public string ClientServicePhone { get; set; }
        public string ClientServiceEmailAddress { get; set; }
        public string UserRequestEmailAddress { get; set; }
        public string CancelOrderEmailAddress { get; set; }
        public string ErroredOrderEmailAddress { get; set; }
        /// <summary>
        /// Keyed by the TestOrderRecipient enum, with at most one string per enum value; null until
        /// assigned.
        /// </summary>
        public Dictionary<TestOrderRecipient, string> AllowedRecipients { get; set; }

        public string PatientFormKey { get; set; }
        public string UserProfileFormKey { get; set; }
        public string PatientGridViewKey { get; set; }
        public string PatientOrdersGridViewKey { get; set; }
        public string RegistrationLinkText { get; set; }
        public string RegistrationTitle { get; set; }
        public string RegistrationSubmitButtonText { get; set; }

        public string ClientCode { get; set; }
        public string DateFormat { get; set; }
        public string TimeFormat { get; set; }

        /// <summary>
        /// These dictionaries and the lists below are all null on a new instance.
        /// </summary>
        public Dictionary<string, string> NewOrderEmails { get; set; }
        public Dictionary<string, string> NewBatchOrderEmails { get; set; }

        public List<ModelTestEmail> NewOrderTestsEmails { get; set; }
        public List<OrderNotificationSetting> OrderNotifications { get; set; }

        /// <summary>
        /// Elements are dynamic, so their members are bound at run time and are not checked by the
        /// compiler.
        /// </summary>
        public List<dynamic> AnalyticsDashboards { get; set; }
    }

    /// <summary>
    /// Links a model key and a test name to an email address; instances are held in
    /// NewOrderTestsEmails.
    /// </summary>
    public class ModelTestEmail
    {
        public string ModelKey { get; set; }
        public string Email { get; set; }
        public string Test { get; set; }
    }

    /// <summary>
    /// One element of OrderNotifications: an action, a model key and test, a recipient kind, an
    /// email, a PDF-attachment switch and a template name.
    /// </summary>
    public class OrderNotificationSetting
    {
        public OrderNotification Action { get; set; }
        public string ModelKey { get; set; }
        public string Test { get; set; }
        public OrderNotificationRecepient Recepient { get; set; }
        public string Email { get; set; }
        public bool AttachPdf { get; set; }
        public string Template { get; set; }
    }
}
