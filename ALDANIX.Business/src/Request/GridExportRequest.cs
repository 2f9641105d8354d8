/*
 * A MediatR request returning file bytes for a grid export, chosen by data request key, filter and
 * file type.
 */
using ALDANIX.Business.DataRequest;
using MediatR;
using ALDANIX.Business.Interfaces;

namespace ALDANIX.Business.Request
{
    public class GridExportRequest : IRequest<byte[]>
    {
        public string DataRequestKey { get; set; }

        public DataRequestFilter Filter { get; set; }

        public string FileType { get; set; }

        public IEntityManager Manager { get; set; }

        /// <summary>
        /// LocalUserTime, LocalUserTimeZone and User all read from Manager on each access, so
        /// Manager must be assigned before any of them is used.
        /// </summary>
        public string LocalUserTime => Manager.UserLocalTime;
        public string LocalUserTimeZone => Manager.UserLocalTimeZone;

        public UserInfo User => Manager.CurrentUser;
   }
}
