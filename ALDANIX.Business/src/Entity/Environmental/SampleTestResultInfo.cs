/*
 * Carries one sample's test result as settable properties without logic, pairing each linked
 * sample, facility, test and job key with its name.
 */
using System;

namespace ALDANIX.Business.Entity.Environmental
{
    /// <summary>
    /// Entity row which is managed whilst working within TestResults
    /// </summary>
    public class SampleTestResultInfo : EntityRecord
    {
        public string SampleKey { get; set; }
        public string SampleName { get; set; }
        public string SampleAccessioningId { get; set; }
        public string FacilityKey { get; set; }
        public string FacilityName { get; set; }
        public string TestKey { get; set; }
        public string TestName { get; set; }
        public string TestStatus { get; set; }
        public string Name { get; set; }
        public string Method { get; set; }
        public string Reference { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Value is text, so callers must parse any numeric result.
        /// </summary>
        public string Value { get; set; }
        public string Units { get; set; }
        public string JobKey { get; set; }
        public string JobName { get; set; }
        public string Status { get; set; }
        public string ResultText { get; set; }
        /// <summary>
        /// OutOfRange is a string, not a bool.
        /// </summary>
        public string OutOfRange { get; set; }
        /// <summary>
        /// These dates are non-nullable DateTime, so an unset one reads as DateTime.MinValue, not
        /// null.
        /// </summary>
        public DateTime DateResultEntered { get; set; }
        public DateTime DateResultAuthorised { get; set; }
        public DateTime DateTested { get; set; }
    }
}
