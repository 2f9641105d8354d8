/*
 * A MediatR request for batch upload templates, carrying only the requesting user.
 */
using MediatR;
using System.Collections.Generic;
using ALDANIX.Business.Entity;

namespace ALDANIX.Business.Request
{
    public class GetBatchTemplatesRequest : IRequest<IEnumerable<BatchUploadInfo>>
    {
        public UserInfo User { get; set; }
    }
}
