/*
 * Holds exported rows with their column definitions, a details property name with its columns, and
 * the user's local time and time zone.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.Responses
{
    public class DataExportResults
    {
        public List<object> Columns { get; set; }
        public string DetailsProp { get; set; }
        public List<object> DetailsColumns { get; set; }
        public List<object> Data { get; set; }
        public string UserLocalTime { get; set; }
        public string UserLocalTimeZone { get; set; }
    }
}
