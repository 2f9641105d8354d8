/*
 * Describes one spreadsheet column: caption, hint, colour, type, required and choice flags, lookup
 * source with display field, filters and separator, allowed values, grouping and entity name. It
 * holds data only and does no checks of its own.
 */
using System.Collections.Generic;
using ALDANIX.Business.DataRequest;

namespace ALDANIX.Business.Entity
{
    public class SpreadsheetFieldInfo
    {
        public string Caption { get; set; }
        public string Field { get; set; }
        public string Hint { get; set; }
        public string Color { get; set; }
        public string Type { get; set; }
        public bool BatchHideLookupDropdown { get; set; }
        public bool SingleChoice { get; set; }
        public bool IsRequired { get; set; }
        public string LookupDataRequest { get; set; }
        public string LookupDisplayField { get; set; }
        public List<FieldFilterInfo> LookupFilters { get; set; }
        public string LookupSeparator { get; set; }
        public List<string> Values { get; set; }

        public bool UseOnlyDefaultValue { get; set; }

        public string GroupLevel { get; set; }
        public string GroupName { get; set; }

        public string Entity{ get; set; }
    }
}
