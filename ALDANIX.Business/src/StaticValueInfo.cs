/*
 * Holds one entry of a categorized lookup list, with its code, value, display text, default flag
 * and sort order.
 */
using ALDANIX.Business;

namespace ALDANIX.Business
{
    public class StaticValueInfo : EntityRecord
    {
        public string Category { get; set; }
        public string Value { get; set; }
        public string Code { get; set; }
        public string Display { get; set; }
        public bool IsDefault { get; set; }
        public int Order { get; set; }
    }
}
