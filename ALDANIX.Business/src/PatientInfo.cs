/*
 * Patient record holding demographics, contact details, identifiers and clinical notes, with links
 * to a facility and a primary physician by key. Most values are kept as strings, including the
 * dates of birth and death and the deceased and pregnant fields. Only EstimatedDueDate is a typed
 * nullable date.
 */
namespace ALDANIX.Business.Entity
{
    public class PatientInfo : EntityRecord
    {
        /// <summary>
        /// This is a getter-only override, so reads always return "PID" whatever is assigned.
        /// </summary>
        public override string Prefix { get { return "PID"; } }

        public string Mrn { get; set; }

        public string LastName { get; set; }

        public string MiddleName { get; set; }

        public string FirstName { get; set; }

        public string Gender { get; set; }

        public string GenderOther { get; set; }

        public string Race { get; set; }

        public string RaceOther { get; set; }

        public string Religion { get; set; }

        public string Ethnicity { get; set; }

        public string Pregnant { get; set; }

        public string DateOfBirth { get; set; }

        public string DateOfDeath { get; set; }

        public string SocialSecurityNumber { get; set; }

        public string Address { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public string County { get; set; }

        public string PhoneWork { get; set; }

        public string PhoneMain { get; set; }

        public string PhoneSecondary { get; set; }

        public string PhoneFax { get; set; }

        public string RecentTravelHistory { get; set; }

        public string Email { get; set; }

        public string MaritalStatus { get; set; }

        public string PrimaryPhysicianKey { get; set; }

        public string ExternalPid { get; set; }

        public string Picture { get; set; }

        public string Weight { get; set; }

        public string Height { get; set; }

        public string Comment { get; set; }

        public string FacilityKey { get; set; }

        public string CreatedByKey { get; set; }

        public string CreatedByName { get; set; }

        public string IsDeceased { get; set; }

        public string SuspectedDisease { get; set; }

        public string LimsPID { get; set; }

        public string RaceOther2 { get; set; }

        public string RaceOther3 { get; set; }

        /// <summary>
        /// Has no initializer, so it is null until set; it sits alongside the single Race,
        /// RaceOther, RaceOther2 and RaceOther3 strings.
        /// </summary>
        public System.Collections.Generic.List<string> Races { get; set; }

        public string Occupation { get; set; }

        /// <summary>
        /// Null when no due date is recorded.
        /// </summary>
        public System.DateTime? EstimatedDueDate { get; set; }

        public string MedicaidNumber { get; set; }

        public string MaritalStatusOther { get; set; }

        /// <summary>
        /// Uses the same format as LabContactInfo.FullName: "Doe", "Jane" and "Q" give "Doe, Jane
        /// Q", and with no middle name the result ends in a space.
        /// </summary>
        public string FullName { get { return $"{LastName}, {FirstName} {MiddleName}"; } }

    }
}
