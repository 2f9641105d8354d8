/*
 * Describes one menu entry: key, titles, flags, state, display order and a string parameter map
 * from which the grid view key is derived.
 */
using ALDANIX.Business.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ALDANIX.Business
{
    public class MenuItem
    {
        public string Key { get; set; }   
        public string Title { get; set; }
        public bool IsPrimary { get; set; }    
        public bool IsDefault { get; set; }
        public string State { get; set; }
        public string Description { get; set; }
        public Dictionary<string, string> Params { get; set; }

        /// <summary>
        /// Returns Params["_id"], or "" when Params is null or lacks that key. The setter discards
        /// any value, so assigning this property, including during deserialization, changes
        /// nothing.
        /// </summary>
        public string GridViewKey
        {  get {

                if(Params?.ContainsKey("_id") == true)
                {
                    return Params["_id"];
                }

                return "";
            }

            set
            {

            }
             
        }
      
        public int DisplayOrder { get; set; }

        /// <summary>
        /// Skipped by Json.NET in both directions.
        /// </summary>
        [JsonIgnore]
        public string Roles { get; set; }
    }
}
