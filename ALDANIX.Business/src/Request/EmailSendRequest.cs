/*
 * Describes one templated email: the recipient address and full recipient text, carbon copy,
 * subject, and the named values passed to the template.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.Request
{
    public class EmailSendRequest
    {
        public string Template { get; set; }
        public string Subject { get; set; }
        public string ToEmail { get; set; }
        public string ToFull { get; set; }
        public string CarbonCopy { get; set; }
        public Dictionary<string, object> Parameters { get; set; }
    }
}
