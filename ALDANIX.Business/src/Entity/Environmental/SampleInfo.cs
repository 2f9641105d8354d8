using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Entity.Environmental
{
    /// <summary>
    /// Sample record of the "Sample" repository as the portal holds it, with its test results.
    /// </summary>
    public class SampleInfo : EntityRecord
    {
        public string AccessioningId { get; set; }
        public string AuthorizationNotes { get; set; }
        public string AuthorizedBy { get; set; }
        public string BatchId { get; set; }
        public string BatchName { get; set; }
        public string Comment { get; set; }
        public bool Compared { get; set; }
        public string Completedby { get; set; }
        public string CompositeProductGrade { get; set; }
        public string CompositeProductName { get; set; }
        public int CompositeProductVersion { get; set; }
        public string Condition { get; set; }
        public DateTime? DateAccessioned { get; set; }
        public DateTime? DateAuthorized { get; set; }
        public DateTime? DateCompleted { get; set; }
        public DateTime? DateReceived { get; set; }
        public DateTime? DateResultsAvailable { get; set; }
        public DateTime? DateResultsRequested { get; set; }
        public DateTime? DateSampled { get; set; }
        public DateTime? DateStarted { get; set; }
        public DateTime? DateTested { get; set; }
        public string Description { get; set; }
        public string DescriptionB { get; set; }
        public string DescriptionC { get; set; }
        public string FacilityKey { get; set; }
        public string FacilityLimsId { get; set; }
        public string FacilityName { get; set; }
        public string FormName { get; set; }
        public string GradeCode { get; set; }
        public bool HasReports { get; set; }
        public string Hazard { get; set; }
        public string InvoiceNumber { get; set; }
        public string JobKey { get; set; }
        public string JobName { get; set; }
        public string JobPurchaseOrder { get; set; }
        public int LinkNumber { get; set; }
        public string LocationKey { get; set; }
        public string LocationName { get; set; }
        public string LoginBy { get; set; }
        public string Name { get; set; }
        public string OldStatus { get; set; }
        public bool OnWks { get; set; }
        public int OriginalSample { get; set; }
        public string Preparation { get; set; }
        public string Priority { get; set; }
        public string Product { get; set; }
        public string ProductMatrix { get; set; }
        public int ProductVersion { get; set; }
        public string ProjectId { get; set; }
        public bool ReSampled { get; set; }
        public string SampleType { get; set; }
        public string SamplingPoint { get; set; }
        public bool Standard { get; set; }
        public string StartedByUser { get; set; }
        public string Status { get; set; }
        public string Substance { get; set; }
        public string Temperature { get; set; }
        public string TemplateName { get; set; }
        public string TestSchedule { get; set; }
        public int TestsToDo { get; set; }

        public List<TestResultInfo> Results { get; set; }
    }
}
