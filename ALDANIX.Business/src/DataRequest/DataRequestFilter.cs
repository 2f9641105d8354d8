/*
 * Holds the paging, ordering, grouping, search and filter settings for a grid query against a data
 * request, with an optional nested filter for details. FillGridColumnsType copies each column's
 * data type onto the filter for the matching field.
 */
using System.Collections.Generic;
using System.Linq;

namespace ALDANIX.Business.DataRequest
{
    public class DataRequestFilter
    {
        public string DataRequestKey { get; set; }

        public string GridViewKey { get; set; }
        public string GlobalSearchValue { get; set; }
        public int PageNumber { get; set; }

        public DataRequestFilter DetailsFilter { get; set; }
        public bool IsOnExport { get; set; } = false;

        /// <summary>
        /// Page size defaults to 50.
        /// </summary>
        public int NumberPerPage { get; set; } = 50;

        public List<OrderingInfo> Ordering { get; set; } = new List<OrderingInfo>();
        public List<FieldFilterInfo> Filters { get; set; } = new List<FieldFilterInfo>();
        public List<string> GroupBy { get; set; } = new List<string>();

        /// <summary>
        /// Field names are compared without regard to case. A filter that matches no column gets a
        /// null ColumnDisplayType.
        /// </summary>
        public void FillGridColumnsType(GridViewInfo grid)
        {
            if (this.Filters != null)
            {
                foreach (var filter in this.Filters)
                {
                    var column= grid.Columns.FirstOrDefault(c => c.FieldName.ToLower() == filter.FieldName.ToLower());
                    filter.ColumnDisplayType = column?.DataType;
                }
            }
           
        }
    }
}
