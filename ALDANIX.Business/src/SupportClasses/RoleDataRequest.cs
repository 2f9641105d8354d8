/*
 * Describes a stored data request with its orderings, filters, key and repository name, plus lists
 * of original orderings and filters that are kept out of JSON.
 */
using System.Collections.Generic;
using ALDANIX.Business.DataRequest;
using Newtonsoft.Json;

namespace ALDANIX.Business.SupportClasses
{
    public  class RoleDataRequest
    {
        public List<OrderingInfo> Orderings { get; set; } = new List<OrderingInfo>();

        public List<FieldFilterInfo> Filters { get; set; } = new List<FieldFilterInfo>();
        public string Key { get; set; }
        public string RepoName { get; set; }
        public string Description { get; set; }
        
        [JsonIgnore]
        public List<OrderingInfo> OriginalOrderings { get; set; } = new List<OrderingInfo>();

        [JsonIgnore]
       public List<FieldFilterInfo> OriginalFilters { get; set; } = new List<FieldFilterInfo>();

       public bool Overwritten { get; set; }

       /// <summary>
       /// Deep-copies by a JSON round trip; the JsonIgnore lists are not written, so the clone gets
       /// fresh empty OriginalOrderings and OriginalFilters.
       /// </summary>
       public RoleDataRequest Clone()
       {
           return JsonConvert.DeserializeObject<RoleDataRequest>(JsonConvert.SerializeObject(this));
       }
    }
}
