/*
 * Holds everything one dashboard page shows: announcements, groupings, a free-form layout, menu
 * entries, tiles and charts. Menu and tile entries are stored as DashboardDisplayItem wrappers
 * whose Item holds a JSON object. GetTiles and GetMenuItems turn those wrappers back into typed
 * objects sorted by title, and AddOrUpdate goes the other way, rebuilding the whole Tiles list
 * from typed tiles. Create returns an instance whose lists are empty rather than null, with Layout
 * left null.
 */
using ALDANIX.Business.Enums;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Newtonsoft.Json;

namespace ALDANIX.Business.Dashboard
{
    /// <summary>
    /// Because this is a struct, each element of Groupings is a copy. Changing a property on an
    /// item read from the list leaves the list entry unchanged, though copies share the same Items
    /// list by reference.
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
        public dynamic Layout { get; set; }
        public List<DashboardDisplayItem> Menu { get; set; }
        public List<DashboardDisplayItem> Tiles { get; set; }
        public List<ChartInfo> Charts { get; set; }


        /// <summary>
        /// A plain new DashboardPageInfo() leaves every list null, and GetTiles or AddOrUpdate on
        /// such an instance throws because Select gets a null source.
        /// </summary>
        public static DashboardPageInfo Create()
        {
            var result = new DashboardPageInfo()
            {
                Announcements = new List<AnnouncementInfo>(),
                Groupings = new List<DashboardGroupingInfo>(),
                Tiles = new List<DashboardDisplayItem>(),
                Menu = new List<DashboardDisplayItem>(),
                Charts = new List<ChartInfo>()
            };

            return result;
        }

        public List<TileInfo> GetTiles()
        {
            // Each Item is rendered to JSON text with ToString and parsed as a TileInfo, and an
            // entry whose Item is null makes the dynamic call throw. OrderBy is stable, so tiles
            // with equal titles keep their stored order.
            return this.Tiles
                .Select(t => JsonConvert.DeserializeObject<TileInfo>((string)t.Item.ToString()))
                .OrderBy(t => t.Title)
                .ToList();
        }

        public List<MenuItem> GetMenuItems()
        {
            // Performs the same round trip as GetTiles, with MenuItem as the target type and the
            // same sort by Title.
            return this.Menu
                .Select(m => JsonConvert.DeserializeObject<MenuItem>((string)m.Item.ToString()))
                .OrderBy(r => r.Title)
                .ToList();
        }

        public void AddOrUpdate(TileInfo tile)
        {
            // The method works on deserialized copies, so the change reaches Tiles only through
            // the rebuild below.
            var tiles = GetTiles();
            // Keys are compared with ordinal ==, and if several tiles share a key only the first
            // one in title order is replaced.
            var existingTile = tiles.FirstOrDefault(t => t.Key == tile.Key);
            

            if (existingTile != null)
            {
                // The new tile takes the old one's slot in the title-sorted list, even if its own
                // title differs.
                tiles[tiles.IndexOf(existingTile)] = tile;
            }
            else
            {
                // A tile with an unknown key is appended after all existing tiles.
                tiles.Add(tile);
            }
              
            // Rebuilding from scratch drops the Value, ProgressValue, Progress and LastModified of
            // the old display items, and the stored order becomes the sorted order. For example,
            // with tiles titled B then A stored, updating A's key yields entries A then B, each
            // with only Key and Item set.
            this.Tiles = new List<DashboardDisplayItem>();

            foreach (var t in tiles)
            {
                this.Tiles.Add(
                    new DashboardDisplayItem
                    {
                        Key = t.Key,
                        Item = JObject.FromObject(t)
                    }
                );
            }
        }
        
    }

    /// <summary>
    /// AddOrUpdate fills only Key and Item, and leaves the other members at their defaults.
    /// </summary>
    public class DashboardDisplayItem
    {
        public string Key { get; set; }
        public dynamic Item { get; set; }
        public dynamic Value { get; set; }
        public dynamic ProgressValue { get; set; }
        public dynamic Progress { get; set; }
        public DateTime? LastModified { get; set; }
    }  
}
