/*
 * Carries one test result row, flattened together with the metadata of the sample it belongs to,
 * so a single object describes both. Every member is a plain auto-property with no logic,
 * validation or derived value, and the Serializable attribute lets serializers that honour it
 * process instances. Members fall into a sample block and a test-result block, and the caller
 * fills both.
 */
using System;

using Newtonsoft.Json;

namespace ALDANIX.Business.Entity.Environmental
{
    /// <summary>
    /// Contains result metadata along with job and sample metadata
    /// </summary>
    [Serializable]
    public class ResultInfo: EntityRecord
    {
        #region Sample metadata
        /// <summary>
        /// The sample identifier is held twice, as a number here and as text in IdText, and nothing
        /// in this class keeps the two in step.
        /// </summary>
        public int IdNumeric { get; set; }
        public string TestNumber { get; set; }
        public string ComponentName { get; set; }
        public string JobName { get; set; }
        public string IdText { get; set; }
        public string Status { get; set; }
        public string SampleOldStatus { get; set; }
        public bool Compared { get; set; }
        /// <summary>
        /// Stored as given, not computed from any other field here.
        /// </summary>
        public bool OnSpec { get; set; }
        public bool ReSampled { get; set; }
        public int OriginalSample { get; set; }
        public int LinkNumber { get; set; }
        /// <summary>
        /// Unlike the other dates this one is not nullable, so an unset login date reads as
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime LoginDate { get; set; }
        public string LoginBy { get; set; }
        public DateTime? SampledDate { get; set; }
        public DateTime? RecdDate { get; set; }
        public DateTime? DateStarted { get; set; }
        public string Starter { get; set; }
        public DateTime? Dateresreq { get; set; }
        public DateTime? DateCompleted { get; set; }
        public string Completer { get; set; }
        public DateTime? Dateresavail { get; set; }
        public DateTime? SampleDateAuthorised { get; set; }
        public string Authoriser { get; set; }
        public string AuthorisationNotes { get; set; }
        public string Product { get; set; }
        public int ProductVersion { get; set; }
        public string GradeCode { get; set; }
        public int TestsToDo { get; set; }
        public bool OnWks { get; set; }
        public string ProjectId { get; set; }
        public string BatchName { get; set; }
        public string SamplingPoint { get; set; }
        public string SampleType { get; set; }
        public string SampleName { get; set; }
        public string Description { get; set; }
        public string Preparation { get; set; }
        public string Hazard { get; set; }
        public string Substance { get; set; }
        public int Priority { get; set; }
        public string LocationId { get; set; }
        public string CustomerId { get; set; }
        public string InvoiceNumber { get; set; }
        public string TestSchedule { get; set; }
        public string TemplateId { get; set; }
        public string CompProdName { get; set; }
        public int CompProdVer { get; set; }
        public string CompProdGrade { get; set; }
        public bool Standard { get; set; }
        public string BatchId { get; set; }
        #endregion
        #region test result metadata
        public string Analysis { get; set; }
        public string TestStatus { get; set; }
        public string Instrument { get; set; }
        public bool ReplicateTest { get; set; }
        public int TestCount { get; set; }
        public string ResultType { get; set; }
        public string ResultStatus { get; set; }
        public string ResultText { get; set; }
        /// <summary>
        /// Defaults to 0, so an unset value cannot be told apart from a measured zero by this
        /// property alone.
        /// </summary>
        public double ResultValue { get; set; }
        public string Units { get; set; }
        /// <summary>
        /// Minimum and Maximum are whole numbers while ResultValue is a double, so a value of 2.5
        /// against a Maximum of 2 lies above it.
        /// </summary>
        public int Minimum { get; set; }
        public int Maximum { get; set; }
        /// <summary>
        /// Set by the caller; this class does not derive it from ResultValue, Minimum and Maximum.
        /// </summary>
        public bool OutOfRange { get; set; }
        public DateTime? DateResultEntered { get; set; }
        public string ResultEnteredBy { get; set; }
        public DateTime? DateResultAuthorised { get; set; }
        public string ResultAuthoriser { get; set; }
        #endregion
    }
}
