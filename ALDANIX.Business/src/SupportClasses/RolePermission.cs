/*
 * Pairs an Application with a flag saying whether access is granted.
 */
namespace ALDANIX.Business.SupportClasses

{
    public class RolePermission
    {
        public Application Application { get; set; }

        public bool HasAccess { get; set; }
    }
}
