/*
 * Defines a grid view bound to a data request key, with its columns, action lists and an optional
 * row action.
 */
using System.Collections.Generic;

namespace ALDANIX.Business
{
    public class GridViewInfo
    {

        public string Key { get; set; }

        public string DataRequestKey { get; set; }

        public string Title { get; set; }

        public List<GridColumnInfo> Columns { get; set; } = new List<GridColumnInfo>();

        public List<GridActionInfo> Actions { get; set; } = new List<GridActionInfo>();

        public List<GridActionInfo> GridActions { get; set; } = new List<GridActionInfo>();

        public GridActionInfo RowAction { get; set; }

        /// <summary>
        /// Defaults to 0; RowAction defaults to null, while the lists start empty.
        /// </summary>
        public int TotalItemsPerPage { get; set; } = 0;
    }
}
