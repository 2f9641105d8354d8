/*
 * Pairs an entity name with the grid column descriptions of its fields.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.SupportClasses
{
    /// <summary>Hold entity info</summary>
    public class EntityInfo
    {
        public string Name { get; set; }
        public IEnumerable<GridColumnInfo> Fields { get; set; }
    }
}
