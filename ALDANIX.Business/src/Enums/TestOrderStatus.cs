/*
 * Lifecycle states of a test order, numbered implicitly from 0 (InTransit) to 17 (PartialResult),
 * so inserting or reordering members shifts the numbers.
 */
namespace ALDANIX.Business.Enums
{
    public enum TestOrderStatus
    {
        InTransit,
        Incomplete,
        ReceivedInLab,
        InProcess,
        OnHold,
        Released,
        PendingReview,
        Canceled,
        Denied,
        Errored,
        Amended,
        Rejected,
        NotApproved,
        Completed,
        Draft,
        New,
        Confirmed,
        PartialResult
    }
}
