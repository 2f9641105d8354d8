/*
 * Holds the state of one test on a sample as a flat EntityRecord with settable properties and no
 * logic. Unlike Sample and SamplePointInfo, it carries no MessagePack attribute. Status text,
 * stage dates and user names record the test's progress. The worksheet, instrument and batch
 * fields record where it was run.
 */
using ALDANIX.Business;
using System;

namespace ALDANIX.Business
{
    public class TestInfo : EntityRecord
    {
        public string TestNumber { get; set; }
        public string Name { get; set; }
        public string NamingConvention { get; set; }
        public string Category { get; set; }
        public string Analysis { get; set; }
        /// <summary>
        /// An integer, whereas most references in this class are strings; nothing here links it to
        /// a Sample object.
        /// </summary>
        public int Sample { get; set; }
        public string Preparation { get; set; }
        public int TestCount { get; set; }
        public string Status { get; set; }
        public string OldStatus { get; set; }
        /// <summary>
        /// Each stage date is nullable and stays null until set; the user name for that stage is a
        /// separate text field.
        /// </summary>
        public DateTime? DateStarted { get; set; }
        public string Starter { get; set; }
        public DateTime? DateCompleted { get; set; }
        public string Completer { get; set; }
        public DateTime? DateAuthorised { get; set; }
        public string Authoriser { get; set; }
        public string ComponentReplicates { get; set; }
        public string Worksheet { get; set; }
        public string WorksheetPosition { get; set; }
        public bool ReplicateTest { get; set; }
        public string Instrument { get; set; }
        /// <summary>
        /// TestPriority and OrderNum read as 0 when unset.
        /// </summary>
        public int TestPriority { get; set; }
        public bool OnSpec { get; set; }
        public string TestSchedule { get; set; }
        public int OrderNum { get; set; }
        public bool HasResultList { get; set; }
        public string ComponentList { get; set; }
        public int AnalysisVersion { get; set; }
        public string PreparationBatch { get; set; }
        public string InstrumentBatch { get; set; }
        public string ParentTest { get; set; }
        public string InspectionHeader { get; set; }
        public string TriggerRule { get; set; }
        public string TriggerAnalysis { get; set; }
        public bool StatDoubleAttFail { get; set; }
        public string ValidationStatus { get; set; }
        public string AuthorisationComment { get; set; }
        public bool AutoValidate { get; set; }
        public bool HasIncidents { get; set; }
        public string InstrumentType { get; set; }
        public bool InstrumentRequired { get; set; }
        public string WorkflowNode { get; set; }
        public string EntityTemplateId { get; set; }
        /// <summary>
        /// Held as text here, whereas Sample.EntityTemplateVersion is an int, so comparing the two
        /// needs a conversion.
        /// </summary>
        public string EntityTemplateVersion { get; set; }
        public bool HasAttachments { get; set; }
        public string Comments { get; set; }
    }
}
