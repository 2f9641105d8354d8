/*
 * A MediatR request for one batch upload template by key, on behalf of a user.
 */
using MediatR;
using ALDANIX.Business.Entity;

namespace ALDANIX.Business.Request
{
    public class GetBatchTemplateRequest : IRequest<BatchUploadInfo>
    {
        public string TemplateKey { get; set; }
        public UserInfo User { get; set; }
    }
}
