/*
 * Lists the chart kinds selected by ChartInfo.ChartType. Values are implicit from 0, so USmap is
 * the default, and reordering the members changes their numbers.
 */
namespace ALDANIX.Business.Enums
{
    public enum ChartType
    {
        USmap,
        MapOnly,
        LinerGraph,
        Pie,
        StackedPercentage
    }
}
