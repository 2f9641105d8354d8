/*
 * Defines two access levels, with AdminOnly as 0 and so the default for an unset field.
 */
namespace ALDANIX.Business.Enums
{
    public enum AccessLevel
    {
        AdminOnly,
        AdminAndUser
    }
}
