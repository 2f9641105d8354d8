/*
 * A MediatR request submitting JSON items for a form model and returning a list of results.
 */
using System.Collections.Generic;
using ALDANIX.Business.Interfaces;
using MediatR;
using Newtonsoft.Json.Linq;

namespace ALDANIX.Business.Request
{
    public class SubmitBatchRequest : IRequest<List<object>>
    {
        public string FormModelKey { get; set; }

        public List<JObject> Items { get; set; }

        public IEntityManager Manager { get; set; }

        /// <summary>
        /// LocalUserTime and User read from Manager on each access, so Manager must be set before
        /// either is used.
        /// </summary>
        public string LocalUserTime => Manager.UserLocalTime;

        public UserInfo User => Manager.CurrentUser;
    }
}
