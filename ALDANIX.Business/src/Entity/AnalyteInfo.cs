/*
 * Serializable record for one analyte: its name, description, code, units and Sinonym, the test it
 * belongs to, its result value and result flag, and a sort position.
 */
using System;

namespace ALDANIX.Business.Entity
{
    [Serializable]
    public class AnalyteInfo : EntityRecord
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Code { get; set; }
        public string ResultValue { get; set; }
        public string Units { get; set; }
        public string Sinonym { get; set; }
        public string TestNumber { get; set; }
        public string TestCode { get; set; }
        public string TestKey { get; set; }
        public int Sorter { get; set; }
        public bool Result { get; set; }
    }
}
