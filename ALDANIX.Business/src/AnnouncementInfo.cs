/*
 * Plain announcement record that does not derive from EntityRecord, so it carries its own Key;
 * DashboardPageInfo holds a list of these.
 */
using System;

namespace ALDANIX.Business
{
    public class AnnouncementInfo
    {
        public string Key { get; set; }

        public string Title { get; set; }

        public string HtmlText { get; set; }

        public string MoreInformationLink { get; set; }

        public DateTime ExpirationDate { get; set; }

        public DateTime StartDate { get; set; }

        public int Order { get; set; }

        public string Tag { get; set; }
    }
}
