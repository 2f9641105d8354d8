/*
 * A MessagePack-serializable record of a state, a type and a map of string parameters.
 */
using MessagePack;
using System.Collections.Generic;

namespace ALDANIX.Business.Dashboard
{
    /// <summary>
    /// The true argument keys each member by its property name.
    /// </summary>
    [MessagePackObject(true)]
    public class TileAction
    {
        public string State { get; set; }

        public string Type { get; set; }

        public Dictionary<string, string> Params { get; set; }

        public TileAction()
        {
            // Starts empty so parameters can be added without a null check.
            Params = new Dictionary<string, string>();
        }

    }
}
