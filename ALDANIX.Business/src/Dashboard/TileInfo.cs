/*
 * Describes one dashboard tile: its text and look, its progress display and the request keys
 * behind its count, progress and navigation. NavigationAction is the target that a tile or pie
 * slice leads to. DashboardPageInfo reads tiles from JSON into TileInfo, matches them by Key,
 * sorts them by Title and writes them back with JObject.FromObject.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ALDANIX.Business.Enums;

namespace ALDANIX.Business.Dashboard
{
    public class TileInfo
    {
        public string Key { get; set; }
        public string Title { get; set; }
        public string ProgressTitle { get; set; }
        /// <summary>
        /// Holds the zero value of TileProgressType when the JSON omits it.
        /// </summary>
        public TileProgressType ProgressType { get; set; }
        public bool IsTileClickable { get; set; }
        public string Description { get; set; }
        public string GlyphCode { get; set; }
        public string TileColor { get; set; }
        public string Tag { get; set; }
        public string TileSize { get; set; }
        public string GridViewKey { get; set; }
        public string ProgressDataRequestKey { get; set; }
        public NavigationAction Action { get; set; }
        /// <summary>
        /// Nullable, so a tile without a timestamp stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? LastModified { get; set; }
        public string CountRequest { get; set; }
        public string ProgressRequest { get; set; }
        public string NavigationRequest { get; set; }


    }

    public class NavigationAction
    {
        public string State { get; set; }
        public string Type { get; set; }
        public Dictionary<string, string> Params { get; set; }

        /// <summary>
        /// Because Params is created here, a NavigationAction deserialized from JSON that has no
        /// Params field still has an empty dictionary to read and add to.
        /// </summary>
        public NavigationAction()
        {
            Params = new Dictionary<string, string>();
        }
    }
}
