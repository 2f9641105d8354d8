/*
 * Holds one laboratory sample as a flat set of settable properties on top of EntityRecord, with no
 * logic of its own. The MessagePack attribute serializes each public property declared here under
 * its own name, so this property list is also the serialized layout. Nothing in the class ties one
 * property to another. Related fields, such as the text date fields and the DateTime date fields,
 * must be kept consistent by the code that fills them.
 */
using ALDANIX.Business;
using MessagePack;
using System;

namespace ALDANIX.Business
{
    /// <summary>
    /// Passing true makes MessagePack use each property name as the map key instead of an integer
    /// index. Renaming a property therefore changes its key, and data written under the old name no
    /// longer fills it. Reordering properties has no effect on the format.
    /// </summary>
    [MessagePackObject(true)]
    public class Sample : EntityRecord
    {
        public string AuthorisationNotes { get; set; }
        public string Authoriser { get; set; }
        public string AuthoriserId { get; set; }
        /// <summary>
        /// Kept as text and separate from the nullable DateAuthorised below; the class neither
        /// parses this value nor keeps the two in step.
        /// </summary>
        public string AuthoriseDate { get; set; }
        public bool AutoValidate { get; set; }
        public string BatchId { get; set; }
        public string BatchName { get; set; }
        public string Allocation { get; set; }
        public string Container { get; set; }
        public string Department { get; set; }
        public string DescriptionContd { get; set; }
        public string Destination { get; set; }
        /// <summary>
        /// Plain text, so no date validation or conversion happens when it is set.
        /// </summary>
        public string BelrelioDueDate { get; set; }
        public string FluidHours { get; set; }
        public string FluidName { get; set; }
        public string Hazard { get; set; }
        public string LabSection { get; set; }
        public string Manufacturer { get; set; }
        public string PersonNumber { get; set; }
        public string Region { get; set; }
        public string ReportedProductName { get; set; }
        public string BelrelioSampleNotes { get; set; }
        public string SpecialInstructions { get; set; }
        public string Submitter { get; set; }
        public string SubDepartment { get; set; }
        public string SubProject { get; set; }
        public string SystemHours { get; set; }
        /// <summary>
        /// Integer fields such as this one read as 0 when they were never set or were absent from
        /// the serialized data.
        /// </summary>
        public int Certificate { get; set; }
        public string Comments { get; set; }
        public bool Compared { get; set; }
        public string Completer { get; set; }
        public string CompositeStatus { get; set; }
        public string CompProdGrade { get; set; }
        public string CompProdName { get; set; }
        public int CompProdVer { get; set; }
        public string CustomerId { get; set; }
        /// <summary>
        /// The nullable DateTime fields stay null when unset, unlike LoginDate and RecdDate, which
        /// fall back to DateTime.MinValue.
        /// </summary>
        public DateTime? DateResAvail { get; set; }
        public DateTime? DateResReq { get; set; }
        public DateTime? DateStartTest { get; set; }
        public DateTime? DateAuthorised { get; set; }
        public DateTime? DateCompleted { get; set; }
        public DateTime? DateStarted { get; set; }
        public string Description { get; set; }
        public string DynamicProduct { get; set; }
        public string EntityTemplateId { get; set; }
        public int EntityTemplateVersion { get; set; }
        public string GradeCode { get; set; }
        public string GradeName { get; set; }
        public bool HasAttachments { get; set; }
        public bool HasComposite { get; set; }
        public bool HasIncidents { get; set; }
        public bool HasSplit { get; set; }
        /// <summary>
        /// Separate from Hazard above; each has its own serialized key and value.
        /// </summary>
        public string Hazard1 { get; set; }
        public int IdNumeric { get; set; }
        public string IdText { get; set; }
        public string InspectionHeader { get; set; }
        public string InvoiceNumber { get; set; }
        public bool IsComposite { get; set; }
        public bool IsSplit { get; set; }
        /// <summary>
        /// Jobname and JobName differ only in case. MessagePack keys are case-sensitive strings, so
        /// the two are stored and serialized as independent values.
        /// </summary>
        public string Jobname { get; set; }
        public string JobName { get; set; }
        public int LinkNumber { get; set; }
        public string Location { get; set; }
        public string LocationId { get; set; }
        public string LoginBy { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime LoginDate { get; set; }
        public string OldStatus { get; set; }
        public bool OnSpec { get; set; }
        public bool OnWks { get; set; }
        /// <summary>
        /// OriginalSample and OrigSample are two independent integers; setting one does not change
        /// the other.
        /// </summary>
        public int OriginalSample { get; set; }
        public int OrigSample { get; set; }
        public string Preparation { get; set; }
        public string PreparationId { get; set; }
        public int Priority { get; set; }
        public string Product { get; set; }
        public string ProductName { get; set; }
        public int ProductVersion { get; set; }
        public string ProjectId { get; set; }
        public DateTime RecdDate { get; set; }
        public int ReplicateLinkNo { get; set; }
        public bool ReSampled { get; set; }
        public DateTime? SampledDate { get; set; }
        public string SampleName { get; set; }
        public string SampleType { get; set; }
        public string SamplingPoint { get; set; }
        public string SamplingProcedure { get; set; }
        public bool Standard { get; set; }
        public string StandardId { get; set; }
        public string StandardType { get; set; }
        public int StandardVersion { get; set; }
        public string Starter { get; set; }
        /// <summary>
        /// Status and OldStatus are free text; no allowed set of values is enforced here.
        /// </summary>
        public string Status { get; set; }
        public string Substance { get; set; }
        public string TemplateId { get; set; }
        public int TestsToDo { get; set; }
        public string TestSchedule { get; set; }
        public int TotalElements { get; set; }
        public string WorkflowNode { get; set; }
        public string WorkProfile { get; set; }
        public bool HasFinalReport { get; set; }
        public bool HasLabelReport { get; set; }
    }
}
