/*
 * Lists the kinds of dashboard item, with fixed values 0 to 3.
 */
namespace ALDANIX.Business.Enums
{
    public enum DashboardItemType
    {
        Announcement = 0,
        Tile = 1,
        TileGroup = 2,
        Chart = 3
    }
}
