/*
 * Describes how one dashboard chart is configured. A ChartInfo holds the chart's type, display
 * flags and settings. It also holds a list of ChartCategoryInfo entries, each naming a data
 * request and the fields to filter and date by, plus map and axis settings. Pie slices sit under a
 * category and carry their own data request key, grouping field, LinqClause string and
 * NavigationAction. DashboardPageInfo keeps a list of ChartInfo objects.
 */
using System.Collections.Generic;
using ALDANIX.Business.Enums;

namespace ALDANIX.Business.Dashboard
{
    public class ChartInfo
    {
        public string Key { get; set; }
        public bool Show { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Settings { get; set; }
        public string Id { get; set; }
        public ChartType ChartType { get; set; }
        public bool ByMonth { get; set; }

        public string ChartLocation { get; set; }

        /// <summary>
        /// Categories, MapSettings and ChartSettings start non-null, so a chart built with the
        /// default constructor can be read without null checks. ChartType defaults to USmap, its
        /// zero value.
        /// </summary>
        public List<ChartCategoryInfo> Categories { get; set; } = new List<ChartCategoryInfo>();

        public ChartMapInfo MapSettings { get; set; } = new ChartMapInfo();
        public ChartXAxisInfo ChartSettings { get; set; } = new ChartXAxisInfo();
    }

    public class ChartCategoryInfo
    {
        public string Key { get; set; }
        public bool Show { get; set; }
        public string Title { get; set; }
        public string DataRequestKey { get; set; }
        public string FilterField { get; set; }
        public string DateField { get; set; }
        /// <summary>
        /// Unlike the collections on ChartInfo, Slices has no initialiser and stays null until
        /// assigned.
        /// </summary>
        public List<PieChartSliceInfo> Slices { get; set; }
    }

    public class ChartMapInfo
    {
        public string MapRequestKey { get; set; }
        /// <summary>
        /// JoinBy starts as an empty array rather than null.
        /// </summary>
        public string[] JoinBy { get; set; } = new string[] { };
        public string MapLabelFormat { get; set; }
        public string TooltipFormat { get; set; }
        public string TooltipFooter { get; set; }
    }

    public class PieChartSliceInfo
    {
        public string DisplayName { get; set; }
        public string DataRequestKey { get; set; }
        public string GroupBy { get; set; }
        public string LinqClause { get; set; }
        public NavigationAction Action { get; set; }
    }

    public class ChartXAxisInfo
    {
        public string XAxisTitleField { get; set; }
    }
}
