/*
 * Groups an order with its contacts, assigned tests, results and report keys, all held as untyped
 * objects, under a unique key and an error flag.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.DataSynchronization
{
    public class OrderInformation
    {
        public string UniqueKey { get; set; }
        public bool HasError { get; set; }
        public object Order { get; set; }
        public List<object> Contacts { get; set; }
        public List<object> AssignTests { get; set; }
        public List<object> Results { get; set; }
        public List<string> ReportUniqueKeys { get; set; }


    }
}
