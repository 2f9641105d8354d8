/*
 * Responses for report sharing: a temporary key with its expiry time, and an expiry time alone.
 */
using System;

namespace ALDANIX.Business.Responses
{
    public class ShareReportLinkResponse
    {
        public DateTime ExpireAt { get; set; }
        public string TemporaryKey { get; set; }
    }

    public class ShareReportResponse
    {
        public DateTime ExpireAt { get; set; }
    }
}
