/*
 * A MediatR request whose handler returns a string, carrying data objects, attached-to keys,
 * report keys, template, type, report name and the requesting user.
 */
using System.Collections.Generic;
using MediatR;

namespace ALDANIX.Business.Request
{
    public class DownloadReportsRequest : IRequest<string>
    {
        public List<object> DataObjects { get; set; } = new List<object>();

        public List<string> AttachedToKeys { get; set; } = new List<string>();

        /// <summary>
        /// All three lists start empty rather than null, so code can enumerate them without null
        /// checks.
        /// </summary>
        public List<string> ReportKeys { get; set; } = new List<string>();

        public string Template { get; set; }

        public string Type { get; set; }
        public string ReportName { get; set; }

        public UserInfo User { get; set; }
    }
}
