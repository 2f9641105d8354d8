using MessagePack;
using System;
using System.Collections.Generic;

namespace ALDANIX.Business
{
    /// <summary>Represents what is shown in the home screen for each tile</summary>
    [MessagePackObject(keyAsPropertyName: true)]
    public class TileInfo
    {
        public string Key { get; set; }
        public string Title { get; set; }

        public bool IsTileClickable { get; set; }
        public string Description { get; set; }
        public string GlyphCode { get; set; }     /// unicode is supported
        public string TileColor { get; set; }
        public string Tag { get; set; }
        public string TileSize { get; set; }
        public string GridViewKey { get; set; }
        public TileAction Action { get; set; } /// click action of the tile
    }

    /// <summary>
    /// With property names as keys, renaming a property changes the serialized form and breaks
    /// existing payloads.
    /// </summary>
    [MessagePackObject(keyAsPropertyName: true)]
    public class TileAction
    {
        public string State { get; set; }
        public string Type { get; set; }
        public Dictionary<string, string> Params { get; set; }

        /// <summary>Create a tile action</summary>
        public TileAction()
        {
            // Starts empty rather than null, so params can be added without a null check.
            Params = new Dictionary<string, string>();
        }
    }
}
