/*
 * Holds only a total item count for a query.
 */
namespace ALDANIX.Business.Responses
{
    public class QueryResults
    {
        public long TotalItems { get; set; }
    }
}
