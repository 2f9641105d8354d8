/*
 * Ascending or descending sort direction; Asc is zero and so the default value.
 */
namespace ALDANIX.Business.Enums
{
    public enum SortOrder
    {
        Asc,
        Desc
    }
}
