/*
 * Holds data rows and a total item count; Data starts as an empty list.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.Responses
{
    public class DataResults
    {
        public long TotalItems { get; set; }
        public List<object> Data { get; set; } = new List<object>();
    }
}
