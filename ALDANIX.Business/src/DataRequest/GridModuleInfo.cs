/*
 * Holds an Enabled switch for a grid module, false by default, plus condition and data
 * dictionaries. The constructor creates both dictionaries empty, so they are not null on a new
 * instance.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.DataRequest
{
    public class GridModuleInfo
    {
        public bool Enabled { get; set; }
        public Dictionary<string, dynamic> Conditions { get; set; }
        public Dictionary<string, dynamic> Data { get; set; }

        public GridModuleInfo()
        {
            Conditions = new Dictionary<string, dynamic>();
            Data = new Dictionary<string, dynamic>();
        }
    }
}
