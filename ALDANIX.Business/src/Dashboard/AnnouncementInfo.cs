/*
 * Describes one dashboard announcement: key, title, plain and HTML text, an optional link, start
 * and expiration dates, a sort order and a tag. DashboardPageInfo keeps a list of these.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ALDANIX.Business.Dashboard
{
    public class AnnouncementInfo
    {
        public string Key { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string HtmlText { get; set; }
        public string MoreInformationLink { get; set; }
        public DateTime ExpirationDate { get; set; }
        public DateTime StartDate { get; set; }
        public int Order { get; set; }
        public string Tag { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null, so code can add to it or enumerate it on a
        /// newly created announcement.
        /// </summary>
        public List<string> ViewByUsers { get; set; } = new List<string>();
    }
}
