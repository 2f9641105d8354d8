/*
 * Lists grid display kinds with implicit values from 0, with DataGrid as the default.
 */
namespace ALDANIX.Business.Enums
{
    public enum GridViewType
    {
        DataGrid,
        ReviewGrid,
        QuestionsGrid
    }
}
