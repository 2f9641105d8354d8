/*
 * Defines serializable data carriers for environmental samples and their test results, with no
 * behaviour beyond one copying constructor. A Sample record sits inside SampleTestResult alongside
 * its sample key and lists of recent results and tests. Each TestResult pairs a TestInfo with its
 * ResultInfo entries, and ResultInfoShort condenses a ResultInfo into identifying and status
 * fields. All four classes are marked [Serializable], and Sample is also set up for MessagePack.
 */
namespace ALDANIX.Business.Entity.Environmental
{
    #region using statements 

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Newtonsoft.Json;
    using MessagePack;
    #endregion

    /// <summary>
    /// With keyAsPropertyName set, MessagePack writes each property under its own name as a map key
    /// rather than by index. Renaming a property therefore changes its serialized key, so data
    /// written earlier under the old name no longer fills it.
    /// </summary>
    [Serializable]
    [MessagePackObject (keyAsPropertyName: true)]
    public class Sample : EntityRecord
    {
        /// <summary>
        /// Every field in this first group is a string, including date-like values such as
        /// AuthoriseDate and BpcDueDate. These values carry whatever text was supplied, with no
        /// parsing or checking here.
        /// </summary>
        public string AuthorisationNotes { get; set; }
        public string Authoriser { get; set; }
        public string AuthoriserId { get; set; }
        public string AuthoriseDate { get; set; }
        public bool AutoValidate { get; set; }
        public string BatchId { get; set; }
        public string BatchName { get; set; }
        public string Allocation { get; set; }
        public string Container { get; set; }
        public string Department { get; set; }
        public string DescriptionContd { get; set; }
        public string Destination { get; set; }
        public string BpcDueDate { get; set; }
        public string FluidHours { get; set; }
        public string FluidName { get; set; }
        public string Hazard { get; set; }
        public string LabSection { get; set; }
        public string Manufacturer { get; set; }
        public string PersonNumber { get; set; }
        public string Region { get; set; }
        public string ReportedProductName { get; set; }
        public string BpcSampleNotes { get; set; }
        public string SpecialInstructions { get; set; }
        public string Submitter { get; set; }
        public string SubDepartment { get; set; }
        public string SubProject { get; set; }
        public string SystemHours { get; set; }
        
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
        /// The nullable dates stay null when a value is unknown. LoginDate and RecdDate below are
        /// non-nullable, so they hold DateTime.MinValue if they are never set.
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
        public string Hazard1 { get; set; }
        public int IdNumeric { get; set; }
        public string IdText { get; set; }
        public string InspectionHeader { get; set; }
        public string InvoiceNumber { get; set; }
        public bool IsComposite { get; set; }
        public bool IsSplit { get; set; }
        /// <summary>
        /// Jobname and JobName are two separate properties whose names differ only in case. Each is
        /// stored and serialized under its own key, and setting one leaves the other unchanged.
        /// </summary>
        public string Jobname { get; set; }
        public string JobName { get; set; }
        public int LinkNumber { get; set; }
        public string Location { get; set; }
        public string LocationId { get; set; }
        public string LoginBy { get; set; }
        public DateTime LoginDate { get; set; }
        public string OldStatus { get; set; }
        public bool OnSpec { get; set; }
        public bool OnWks { get; set; }
        /// <summary>
        /// OriginalSample and OrigSample are likewise independent integers, and both are zero
        /// unless set.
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

    /// <summary>
    /// Unlike Sample, this class has no MessagePack attribute. SampleKey and the nested Sample are
    /// assigned independently, so nothing here keeps the key matched to the object.
    /// </summary>
    [Serializable]
    public class SampleTestResult : EntityRecord
    {
        public string SampleKey { get; set; }
        public Sample Sample { get; set; }
        /// <summary>
        /// LastResults holds condensed results, while LastTests holds full TestResult groups, each
        /// with its own ResultInfo list.
        /// </summary>
        public List<ResultInfoShort> LastResults { get; set; }
        public List<TestResult> LastTests { get; set; }
    }

    [Serializable]
    public class TestResult
    {
        public TestInfo TestInfo { get; set; }
        public List<ResultInfo> Results { get; set; }
    }

    [Serializable]
    public class ResultInfoShort
    {
        public string Key { get; set; }
        public string Status { get; set; }
        public DateTime? SampledDate { get; set; }
        public string IdText { get; set; }
        public int IdNumeric { get; set; }
        public string TestNumber { get; set; }
        public string LimsKey { get; set; }
        public List<TestResult> Tests { get; set; }

        /// <summary>
        /// Copies seven scalar fields from result by plain assignment. Tests is left unset and
        /// stays null until a caller fills it. A null result throws NullReferenceException at the
        /// first field read.
        /// </summary>
        public ResultInfoShort(ResultInfo result)
        {
            Key = result.Key;
            Status = result.Status;
            SampledDate = result.SampledDate;
            IdText = result.IdText;
            IdNumeric = result.IdNumeric;
            TestNumber = result.TestNumber;
            LimsKey = result.LimsKey;
        }
    }
}
