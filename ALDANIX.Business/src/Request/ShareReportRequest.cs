/*
 * Lists the email recipients, a comment, keys and a dictionary of reports for sharing a report.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.Request
{
    public class ShareReportRequest
    {
        public List<string> Emails { get; set; }

        public string Comment { get; set; }

        public List<string> Keys { get; set; }

        public Dictionary<string, string> Reports { get; set; }

        string Subject { get; set; }
    }
}
