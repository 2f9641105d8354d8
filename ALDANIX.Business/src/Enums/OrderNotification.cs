/*
 * Names the order steps that trigger notifications and who an order notification may go to.
 */
namespace ALDANIX.Business.Enums
{
    public enum OrderNotification
    {
        NewOrder,
        EpiReview,
        EpiApproval,
        AmendedOrder
    }

    public enum OrderNotificationRecepient
    {
        Submitter,
        Admin,
        Role,
        Email
    }
}
