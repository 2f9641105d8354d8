/*
 * Describes an event by name and caption, with a list of filters, each pairing a field name with
 * the values it accepts. Both constructors of EventInfo and the Filter constructor create empty
 * lists, so new instances start without null collections.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.SupportClasses
{
    public class EventInfo
    {
        public EventInfo(string name, string caption)
        {
            Event = name;
            Caption = caption;
            Filters = new List<Filter>();
        }

        public EventInfo()
        {
            Filters = new List<Filter>();
        }

        public string Event { get; set; }
        public bool HasEvent { get; set; }
        public string Caption { get; set; }
        public List<Filter> Filters { get; set; }
    }

    public class Filter
    {
        public string FieldName { get; set; }
        public List<string> FieldValues { get; set; }

        public Filter()
        {
            FieldValues = new List<string>();
        }
    }
}
