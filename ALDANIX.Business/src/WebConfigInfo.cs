/*
 * Plain data carriers with no behaviour of their own: site configuration values, and help-page
 * content made of ordered documents and FAQ entries. HelpPageInfo is the only one that sets
 * initial values, giving its FAQ and Documents lists empty instances on construction.
 */
using ALDANIX.Business.Enums;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ALDANIX.Business
{
    public class WebConfigInfo
    {
        public string? LabTitle { get; set; }
        public string? SiteTitle { get; set; }
        public string? SiteLocation { get; set; }
        /// <summary>
        /// Integer timeout values; only InactivityTimeoutSeconds states its unit in its name.
        /// </summary>
        public int InactivityTimeoutSeconds { get; set; }
        public int StillActiveWindowTimeout { get; set; }
        public string? SupportEmailAddress { get; set; }
        public string? ErrorEmailAddress { get; set; }
        /// <summary>
        /// Nullable, so an absent value stays distinct from zero days.
        /// </summary>
        public int? NumberOfDaysToKeepLogs { get; set; }
        public ActionsToLog  LogAction { get; set; }
        public int LIMSTimeOut { get; set; }
        public int  ReportsLifeHours { get; set; }
        public string? DatabaseName { get; set; }
        public bool AllowRegistration { get; set; }
        public bool PortalValidationForNewUsers { get; set; }
        /// <summary>
        /// ReportsRequest and ReportSharing are non-nullable, unlike the string and list members.
        /// </summary>
        public ReportsRequest ReportsRequest { get; set; }
        public ReportSharing ReportSharing { get; set; }
        public List<string>? AvailableChartLocations { get; set; }
        public string? VersionService { get; set; }
        public string? VersionBusiness { get; set; }
    }
    
    public class HelpDocument
    {
        public string? Key { get; set; }
        public string? Title { get; set; }
        public string? Description { get; set; }
        public string? Url { get; set; }
        public string? ResourceKey { get; set; }
        public int Order { get; set; }
    }
    public class HelpPageInfo
    {
        public string? CorporateInfo { get; set; }
        public List<HelpQuestion> FAQ { get; set; }
        public List<HelpDocument> Documents { get; set; }

        /// <summary>
        /// Starting both lists empty lets callers add items without checking for null first.
        /// </summary>
        public HelpPageInfo()
        {
            FAQ = new List<HelpQuestion>();
            Documents = new List<HelpDocument>();
        }
    }
    public class HelpQuestion
    {
        public string? Key { get; set; }
        public string? Question { get; set; }
        public string? Answer { get; set; }
        public string? Attachment { get; set; }
        /// <summary>
        /// RoleKey holds the roles as one string, so callers must split it themselves.
        /// </summary>
        public string? RoleKey { get; set; } /*comma seperated list of roles*/
        public string? Title { get; set; }
        public int Order { get; set; }
    }
}
