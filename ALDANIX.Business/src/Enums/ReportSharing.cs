/*
 * Ways a report can be shared: as an email attachment or through a link.
 */
namespace ALDANIX.Business.Enums
{
    public enum ReportSharing
    {
        EmailAttachment,
        OverLink
    }
}
