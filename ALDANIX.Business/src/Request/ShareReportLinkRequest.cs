/*
 * Holds a shared report link key and its password.
 */
namespace ALDANIX.Business.Request
{
    public class ShareReportLinkRequest
    {
        public string Key { get; set; }
        public string Password { get; set; }
    }
}
