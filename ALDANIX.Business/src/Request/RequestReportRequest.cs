/*
 * Has the same fields and string result as DownloadReportsRequest, but is a distinct request type.
 */
using MediatR;

namespace ALDANIX.Business.Request
{
    public class RequestReportRequest : DownloadReportsRequest
    {
    }
}
