/*
 * Identifies a report by its Id.
 */
namespace ALDANIX.Business.Request
{
    public class ReportRequest
    {
        public string Id { get; set; }
    }
}
