/*
 * Plain data record for an analyte that inherits the key, prefix and stamp fields of EntityRecord
 * and has no behavior beyond its settable properties.
 */
using System.ComponentModel.DataAnnotations;

namespace ALDANIX.Business
{
    public class AnalyteInfo : EntityRecord
    {
        public string TestNumber { get; set; }

        public string TestKey { get; set; }

        public string Name { get; set; }

        public string Sinonym { get; set; }

        public string Description { get; set; }

        public string Units { get; set; }

        public int Sorter { get; set; }

        public bool Result { get; set; }
    }
}
