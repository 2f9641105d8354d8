/*
 * Pairs a dashboard item and its two identifiers with a flag saying whether access is granted.
 */
namespace ALDANIX.Business.SupportClasses
{
    public class DashboardItemPermission
    {
        public string UniqueId { get; set; }
        public string DataRequestKey { get; set; }

        public object Item { get; set; }

        public bool HasAccess { get; set; }
    }
}
