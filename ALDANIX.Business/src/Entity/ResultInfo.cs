/*
 * Flat record of one analyte result, tied to an accession, patient, facility and physician by key
 * strings, with nested test and attachment lists plus LOINC and SNOMED codes; it carries no logic.
 */
using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Entity
{
    /// <summary>
    /// The Obsolete attribute makes every reference to this type raise a compiler warning that
    /// carries the message text.
    /// </summary>
    [Obsolete("We made a new Results entry Model (OrderResultInfo)")]
    public class ResultInfo: EntityRecord
    {
        public string AnalyteName { get; set; }
        public string AccessioningKey { get; set; }
        public string PatientKey { get; set; }
        public string SubmittingFacilityKey { get; set; }
        public string TestName { get; set; }
        public string LabContactKey { get; set; }
        public string PhysicianKey { get; set; }
        public string ExternalId { get; set; }
        public string TestNumber { get; set; }

        public string TestDisplayName { get; set; }
        public string AnalyteResultValue { get; set; }
        public bool AnalyteResult { get; set; }
        public string SpecimenId { get; set; }
        public bool IsLocal { get; set; }
        /// <summary>
        /// Tests and Attachments start as empty lists, so they are not null after construction
        /// unless reassigned.
        /// </summary>
        public List<TestInfo> Tests { get; set; } = new List<TestInfo>();
        public List<AttachmentInfo> Attachments { get; set; } = new List<AttachmentInfo>();
        public string SnomedCode { get; set; }

        public string TestLoincCode { get; set; }
        public string AnalyteLoincCode { get; set; }
    }
}
