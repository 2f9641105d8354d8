/*
 * Shapes the data for a dashboard page: announcements, groupings of display items, a menu, tiles
 * and charts. Each display item is a key with untyped Item and Value objects.
 * DashboardPageInfo.Create gives an instance whose lists are ready for Add calls.
 */
using System.Collections.Generic;

namespace ALDANIX.Business
{
    /// <summary>
    /// This is a struct, so reading one from the Groupings list yields a copy; changes only stick
    /// if they are written back through the list indexer.
    /// </summary>
    public struct DashboardGroupingInfo
    {
        public string Key { get; set; }

        public bool IsHidden { get; set; }

        public string Heading { get; set; }

        public string TileColor { get; set; }

        public string Description { get; set; }

        public List<DashboardDisplayItem> Items { get; set; }
    }

    public class DashboardPageInfo
    {
        public List<AnnouncementInfo> Announcements { get; set; }

        public List<DashboardGroupingInfo> Groupings { get; set; }

        public object Layout { get; set; }

        public List<DashboardDisplayItem> Menu { get; set; }

        public List<DashboardDisplayItem> Tiles { get; set; }


        public List<DashboardDisplayItem> Charts { get; set; }
        #region Static 

        /// <summary>
        /// <para>Initializes any arrays or lists within the object</para>
        /// </summary>
        public static DashboardPageInfo Create()
        {
            // Layout is left null, and a plain constructor call would leave every list here null
            // as well.
            return new DashboardPageInfo
            {
                Announcements = new List<AnnouncementInfo>(),
                Groupings = new List<DashboardGroupingInfo>(),
                Tiles = new List<DashboardDisplayItem>(),
                Menu = new List<DashboardDisplayItem>(),
                Charts = new List<DashboardDisplayItem>()
            };
        }
        #endregion
    }

    public class DashboardDisplayItem
    {
        public string Key { get; set; }
        public object Item { get; set; }
        public object Value { get; set; }
    }
}
