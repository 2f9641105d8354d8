/*
 * Carries paging, a global search value, ordering, per-field filters and grouping for a data
 * request tied to a grid view. All lists start empty, so callers can add to them without null
 * checks.
 */
using System.Collections.Generic;

namespace ALDANIX.Business
{
    public class DataRequestFilter
    {
        public string DataRequestKey { get; set; }

        public string GridViewKey { get; set; }

        /// <summary>
        /// The defaults are page 0 with 50 items per page.
        /// </summary>
        public int PageNumber { get; set; } = 0;

        public int NumberPerPage { get; set; } = 50;

        public string GlobalSearchValue { get; set; }

        public List<OrderingInfo> Ordering { get; set; } = new List<OrderingInfo>();

        public List<FieldFilterInfo> Filters { get; set; } = new List<FieldFilterInfo>();

        public List<string> GroupBy { get; set; } = new List<string>();
    }

    public class OrderingInfo
    {
        public string FieldName { get; set; }
        public string Direction { get; set; }
    }

    public class FieldFilterInfo
    {
        public string FieldName { get; set; }
        public int Operator { get; set; }
        public List<string> Values { get; set; }
    }
}
