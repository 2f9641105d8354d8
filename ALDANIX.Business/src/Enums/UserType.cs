/*
 * Byte-backed user categories numbered from 1; zero matches no named type.
 */
namespace ALDANIX.Business.Enums
{
    public enum UserType : byte
    {
        Internal = 1,
        External = 2,
        EpiUser = 3
    }
}
