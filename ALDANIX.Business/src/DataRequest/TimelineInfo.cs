/*
 * Configures a timeline: its design name, an on/off switch, active and inactive colours, and a
 * list of options. Each option names a field, a label, whether it is optional, and the
 * FieldFilterInfo conditions attached to it.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.DataRequest
{
    public class TimelineInfo
    {
        public string DesignName { get; set; }
        public bool Enabled { get; set; }
        public string ActiveColor { get; set; }
        public string InactiveColor { get; set; }
        public List<TimelineOptionInfo> Options { get; set; }

        public TimelineInfo()
        {
            // Options is created here and each option's Conditions by its initialiser, so a new
            // timeline has empty rather than null lists. Enabled starts as false.
            Options = new List<TimelineOptionInfo>();
        }
    }

    public class TimelineOptionInfo
    {
        public string FieldName { get; set; }
        public string Label { get; set; }
        public bool IsOptional { get; set; }
        public List<FieldFilterInfo> Conditions { get; set; } = new List<FieldFilterInfo>();
    }
}
