/*
 * Holds a named test profile for a facility, made of a sample type, a category and a list of test
 * strings, as a serializable record derived from EntityRecord.
 */
using System;
using System.Collections.Generic;

using ALDANIX.Business.Enums;

namespace ALDANIX.Business.Entity
{
    [Serializable()]
    public class TestProfileInfo : EntityRecord
    {
        #region Properties
        public String Indexer { get; set; }
        public String FacilityKey { get; set; }
        public String Name { get; set; }
        public String SampleType { get; set; }
        public List<String> Tests { get; set; }
        public String Category { get; set; }
        #endregion
    }
}
