/*
 * Lists review outcomes with fixed values, with Other as 0 and the default.
 */
namespace ALDANIX.Business.Enums
{
    public enum EpiReviewStatus
    {
        Other = 0,
        Approved = 1,
        Rejected = 2,
        NotApproved = 3,
        OnHold = 4
    }
}
