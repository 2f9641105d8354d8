/*
 * Output forms for requested reports: a single merged PDF or a ZIP archive.
 */
namespace ALDANIX.Business.Enums
{
    public enum ReportsRequest
    {
        MergedPdf,
        ZipArchive
    }
}
