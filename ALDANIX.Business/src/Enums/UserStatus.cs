/*
 * Byte-backed user states numbered from 1; a zero value matches no named status.
 */
namespace ALDANIX.Business.Enums
{
    public enum UserStatus : byte
    {
        Draft = 1,
        Active = 2,
	Retired = 3,
        Locked = 4,
	Expired = 5,
	WaitingApproval = 6,
	Rejected = 7,
	Spam = 8,
	Approved = 9
    }
}
