/*
 * Describes a laboratory test on top of EntityRecord, with identity and naming fields, workflow
 * dates and users, analytes and many execution settings. Only Value, DisplayName, Clone and
 * ToString carry logic. Value and DisplayName are recomputed on every read from Name and the other
 * naming fields, and Clone produces a shallow copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALDANIX.Business.Entity
{
    public class TestInfo : EntityRecord
    {
        public string TestCode { get; set; }
        public string Method { get; set; }
        public string TestGroup { get; set; }
        public string TestNumber { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string NamingConvention { get; set; }
        public string Category { get; set; }
        /// <summary>
        /// Derived from Name on each read: it takes the first space-separated word and, if that
        /// word ends in "s", cuts it at the final "s". For Name "Cultures Aerobic" the first word
        /// is "Cultures", so the result is "Culture". A null or empty Name gives "", and a Name
        /// starting with a space also gives "" because Split yields an empty first element.
        /// </summary>
        public string Value {
            get
            {
                if (string.IsNullOrEmpty(Name))
                {
                    return "";
                }
                var first = Name.Split(' ').FirstOrDefault();
                if (first.EndsWith("s"))
                {
                    return first.Remove(first.LastIndexOf("s"));
                }
                return first;
            }
            // Assignments are discarded, so the property always reflects Name.
            set
            {
            }
        }
        public DateTime? DateAuthorised { get; set; }
        public DateTime? DateStarted { get; set; }
        public DateTime? DateCompleted { get; set; }
        public string AuthorisedByUserKey { get; set; }
        public string StartedByUserKey { get; set; }
        public string CompletedByUserKey { get; set; }
        /// <summary>
        /// Concatenates without null checks, and null parts become empty text: Category
        /// "Chemistry", Name "Glucose" and a null NamingConvention give "Chemistry: Glucose " with
        /// a trailing space.
        /// </summary>
        public string DisplayName
        {
            get { return Category + ": " + Name + " " + NamingConvention; }
        }
        public string Status { get; set; }
        /// <summary>
        /// Analytes, Sources, TestGroups and SpecimenTypes have no initializer and are null until
        /// assigned, unlike SubPanels and UsersFavorite.
        /// </summary>
        public List<AnalyteInfo> Analytes { get; set; }
        public List<string> Sources { get; set; }
        public List<string> TestGroups { get; set; }
        public List<string> SpecimenTypes { get; set; }
        public string Comments { get; set; }
        public string Result { get; set; }
        public List<string> SubPanels { get; set; } = new List<string>();
        /// <summary>
        /// MemberwiseClone copies fields shallowly. The clone shares the same list instances
        /// (Analytes, SubPanels, UsersFavorite and the rest) with the original, so adding to a list
        /// through one object changes the other.
        /// </summary>
        public TestInfo Clone()
        {
            return (TestInfo) MemberwiseClone();
        }
        public override string ToString()
        {
            return "(TestInfo) - " + Name;
        }

        public bool RequireApproval { get; set; }
        public string TestLoincCode { get; set; }
        public string TestLoincDescription { get; set; }
        public string TestAbbreviation { get; set; }
        public string Analysis { get; set; }
        public int Sample { get; set; }
        public string Preparation { get; set; }
        public int TestCount { get; set; }
        public string OldStatus { get; set; }
        public string Starter { get; set; }
        public string Completer { get; set; }
        public string Authoriser { get; set; }
        public string ComponentReplicates { get; set; }
        public string Worksheet { get; set; }
        public string WorksheetPosition { get; set; }
        public bool ReplicateTest { get; set; }
        public string Instrument { get; set; }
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
        public string EntityTemplateVersion { get; set; }
        public bool HasAttachments { get; set; }
        public bool IsFavorite { get; set; }
        public List<string> UsersFavorite { get; set; } = new List<string>();
    }
}
