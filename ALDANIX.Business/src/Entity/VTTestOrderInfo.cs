/*
 * Holds one test order as a flat record: specimen details, report flags, workflow dates, patient,
 * ordering physician, facility, external contact, two parallel insurance blocks and the selected
 * tests. It is marked for both .NET binary serialization and MessagePack with property names as
 * keys, so renaming a property changes its serialized key. Most members are plain stored values.
 * Report presence, status, the expected final-report time, the display names and the patient age
 * are computed on every read from other members, so they follow their inputs as soon as those are
 * set. Key and CreationDate come from the EntityRecord base.
 */
namespace ALDANIX.Business.Entity
{
    using ALDANIX.Business.Enums;
    using MessagePack;
    using System;
    using System.Collections.Generic;

    [Serializable]
    [MessagePackObject(true)]
    public class VTTestOrderInfo : EntityRecord
    {
        /// <summary>
        /// Backing store for Status. It keeps whatever was assigned even while a final report
        /// forces Status to Released, so clearing HasFinalReport exposes the stored value again.
        /// </summary>
        private TestOrderStatus _status;

        /// <summary>
        /// Overrides the base record's prefix with a fixed three-letter value for this entity type.
        /// </summary>
        public override string Prefix
        {
            get { return "OID"; }
        }

        /// <summary>
        /// Combines the base Key with SpecimenId; a null SpecimenId formats as an empty string
        /// inside the parentheses.
        /// </summary>
        public override string ToString()
        { return string.Format("TestOrderInfo - {0} - ({1})", this.Key, this.SpecimenId); }

        #region --Properties

        public string FormKey { get; set; }

        public string FormName { get; set; }

        public string UserLocalTime { get; set; }

        public bool HasAccessioningReport { get; set; }

        public bool HasPrelimReport { get; set; }

        /// <summary>
        /// True when any prelim, final or other report flag is set. HasAccessioningReport and
        /// HasUnreadReport are not part of this test, so an order with only an accessioning report
        /// reads false here.
        /// </summary>
        public bool HasAnyReport
        { get { return HasPrelimReport || HasFinalReport || HasOtherReports; } }

        public bool HasFinalReport { get; set; }

        public bool HasUnreadReport { get; set; }

        /// <summary>
        /// Has OTHER Reports (NOT final, NOT preliminary).
        /// </summary>
        public bool HasOtherReports { get; set; }

        public bool IsLocked { get; set; }

        public bool IsNew { get; set; }

        public string SpecimenId { get; set; }

        public string SpecimenComment { get; set; }

        public Dictionary<string, byte[]> AttachedFiles { get; set; }

        public DateTime? DateReceived { get; set; }
        /// <summary>
        /// The getter always returns the base CreationDate and the setter discards its value, so
        /// assigning DateCreated, including during deserialization, has no effect.
        /// </summary>
        public DateTime DateCreated { get => CreationDate; set { } }

        public DateTime? DateEstimatedCompleteion { get; set; }

        public DateTime? DateApproved { get; set; }

        public DateTime? DateCollected { get; set; }
        public DateTime? TimeCollected { get; set; }
        public DateTime? DateSubmitted { get; set; }
        public DateTime? DateSigned { get; set; }
        public DateTime? DateCompleted { get; set; }
        public DateTime? DateSentToLab { get; set; }
        public DateTime? DateFinalReportReceived { get; set; }

        public DateTime? DateFinalReportViewed { get; set; }

        /// <summary>
        /// Returns null once a final report exists. Otherwise it returns DateReceived plus 48
        /// hours, or null when DateReceived is unset or equals DateTime.MinValue. For example, a
        /// received time of 09:00 on a Monday yields 09:00 on Wednesday.
        /// </summary>
        public DateTime? DateFinalReportExpected
        {
            get
            {
                if (HasFinalReport)
                    return null;

                // The lifted comparison with MinValue treats a default-initialized date as "not
                // received", so no estimate is made from it.
                if (DateReceived.HasValue && DateReceived != DateTime.MinValue)
                {
                    return DateReceived.Value.AddHours(48);
                }
                else
                {
                    return null;
                }
            }
        }

        public List<object> Trends { get; set; }

        public string ExternalId { get; set; }
        public string LimsAccessionId { get; set; }
        public string BillingMethod { get; set; }
        public bool IsHold { get; set; }
        public string ReceivedBy { get; set; }
        public string ProcessedBy { get; set; }
        public string Outcome { get; set; }
        public string DisplayStatus { get; set; }
        /// <summary>
        /// A set HasFinalReport overrides the stored value and always reads as Released. Otherwise
        /// the value last assigned to _status is returned, which is the enum default if nothing was
        /// assigned.
        /// </summary>
        public TestOrderStatus Status
        {
            get
            {
                if (HasFinalReport)
                    return TestOrderStatus.Released;
                return _status;
            }
            set { _status = value; }
        }

        /// <summary> 
        /// Status 
        /// </summary>
        public string StatusString
        { get { return this.Status.ToString(); } }

        public IEnumerable<string> IcdCodes { get; set; }

        public string OrderingPhysicianInitials { get; set; }

        public string SpecimenTemperature { get; set; }

        public string MedicaidNumber { get; set; }

        public string MedicareNumber { get; set; }

        public string SpecimenVolume { get; set; }

        public bool IsFlaggedForEpiReview { get; set; }
        public string EpiProgramKey { get; set; }
        public string EpiProgramName { get; set; }
        public string Priority { get; set; }
        public string ReviewName { get; set; }
        public string ReviewKey { get; set; }
        public List<EpiQuestionInfo> EpiQuestions { get; set; }
        public DateTime? DateOrderReviewed { get; set; }


        /// <summary>
        /// Holds identifying and contact data for the user who created the order; CreatedByName
        /// below is assembled from the first and last name parts.
        /// </summary>
        public string CreatedByKey { get; set; }

        /// <summary>FirstName + LastName</summary>
        public string CreatedByName
        { get { return string.Format("{0} {1}", CreatedByFirstName, CreatedByLastName); } }

        public string CreatedByLastName { get; set; }

        public string CreatedByFirstName { get; set; }

        public string CreatedByTitle { get; set; }

        public string CreatedByEmail { get; set; }

        public string CreatedByPhoneMain { get; set; }

        public string CreatedByFacilityKey { get; set; }

        public string CreatedBySignature { get; set; }

        public string PatientKey { get; set; }

        public string PatientLimsKey { get; set; }

        public string PatientMrn { get; set; }

        public string PatientPhoneMain { get; set; }

        public string PatientGender { get; set; }
        public string PatientRace { get; set; }
        public string PatientRaceOther { get; set; }
        public string PatientEthnicity { get; set; }
        public string PatientGenderOther { get; set; }
        public string PatientPregnant { get; set; }
        public string PatientSocialSecurityNumber { get; set; }

        public string PatientLastName { get; set; }

        public string PatientFirstName { get; set; }

        public string PatientMiddleName { get; set; }

        public string PatientDateOfBirth { get; set; }

        public string PatientDateOfDeath { get; set; }

        public string PatientAddress { get; set; }

        public string PatientAddressLine2 { get; set; }

        public string PatientCity { get; set; }

        public string PatientCounty { get; set; }

        public string PatientCountry { get; set; }

        public string PatientState { get; set; }

        public string PatientZipCode { get; set; }

        public string PatientExternalPid { get; set; }

        public string PatientIsDeceased { get; set; }
        public string PatientRecentTravelHistory { get; set; }
        public string PatientSuspectedDisease { get; set; }

        /// <summary>LastName + "," + FirstName</summary>
        public string PatientName
        {
            get
            {
                if (string.IsNullOrEmpty(this.PatientLastName) && string.IsNullOrEmpty(this.PatientFirstName))
                {
                    return "";
                }
                return string.Format("{0}, {1} {2}", this.PatientLastName, this.PatientFirstName, this.PatientMiddleName);
            }
        }
        /// <summary>
        /// Returns whole years as a string, or "-1" when no birth date is stored. Both dates are
        /// parsed with Convert.ToDateTime under the current culture, so an unparseable string
        /// throws a FormatException here.
        /// </summary>
        public string PatientAge
        {
            get
            {
                if (string.IsNullOrEmpty(PatientDateOfBirth))
                {
                    return "-1";
                }

                var dob = Convert.ToDateTime(PatientDateOfBirth);
                // The age is measured to now for a living patient and to the date of death when
                // one is recorded.
                var reference = DateTime.Now;
                if (!string.IsNullOrEmpty(PatientDateOfDeath))
                {
                    reference = Convert.ToDateTime(PatientDateOfDeath);
                }
                // Starts from the difference in calendar years and subtracts one if the birthday
                // has not yet come in the reference year. For a June birth and a March reference
                // 24 years later, x is 24, the birthday at 24 falls after the reference, so the
                // result is 23.
                int x = reference.Year - dob.Year;
                if (x > 0)
                    x -= Convert.ToInt32(reference.Date < dob.Date.AddYears(x));
                else
                    x = 0;

                return x.ToString();
            }

        }

        /// <summary>
        /// Produces a human-readable age: years when at least one, months when under a year,
        /// otherwise days. It returns "-1" for a missing birth date or a birth date not before the
        /// reference date. It parses dates the same way as PatientAge, so the same FormatException
        /// applies.
        /// </summary>
        public string PatientAgeFormatted
        {
            get
            {
                if (string.IsNullOrEmpty(PatientDateOfBirth))
                {
                    return "-1";
                }

                var dob = Convert.ToDateTime(PatientDateOfBirth);
                var reference = DateTime.Now;
                if (!string.IsNullOrEmpty(PatientDateOfDeath))
                {
                    reference = Convert.ToDateTime(PatientDateOfDeath);
                }

                // Rejecting a birth date on or after the reference keeps the span and month
                // arithmetic below from working with negative intervals.
                if (dob >= reference)
                {
                    return "-1";
                }

                TimeSpan span = reference - dob;
                // Whole years are computed the same way as in PatientAge; months and days are only
                // computed when this comes out as 0.
                int i = reference.Year - dob.Year;
                int m = 0;
                int d = 0;
                if (i > 0)
                    i -= Convert.ToInt32(reference.Date < dob.Date.AddYears(i));
                else
                    i = 0;


                if (i == 0) // -- We should see months / days as well...
                {
                    if (reference.Year == dob.Year)
                    {
                        m = ((reference.Month - dob.Month));
                    }
                    else
                    {
                        // Counts months across a year boundary. For a November birth and a
                        // February reference the next year, m is 12 - 11 + 2 = 3.
                        m = 12 - dob.Month + reference.Month;
                    }
                    // Drops the last month if its day-of-month has not been reached. For the 20th
                    // to the 10th three months on, the result is 2.
                    if (reference.Day < dob.Day)
                    {
                        m--;
                    }



                    // Days come from the total span only when no full month has passed, so "N
                    // Days" never exceeds a month's worth.
                    if (m == 0)
                    {
                        d = span.Days;
                    }
                }

                var res = "";
                if (i == 1)
                    return "1 Year";

                if (i > 0)
                    return string.Format("{0} Years", i);

                // The month label is always "Month", e.g. "3 Month".
                if (m > 0)
                    return string.Format("{0} Month", m);

                if (d == 1)
                    return "1 Day";

                // A span of less than one whole day also reports "1 Day", so a newborn never shows
                // zero.
                if (d == 0)
                    return "1 Day";

                if (d > 1)
                    return string.Format("{0} Days", d);

                return res;
            }
        }

        public string PatientStateCode { get; set; }
        public string PatientCountyCode { get; set; }
        public string PatientSignature { get; set; }
        public string PhysicianKey { get; set; }
        public string PhysicianLimsKey { get; set; }

        /// <summary>LastName + "," + FirstName</summary>
        public string PhysicianName
        {
            get
            {
                if (string.IsNullOrEmpty(this.PhysicianLastName) && string.IsNullOrEmpty(this.PhysicianFirstName))
                {
                    return "";
                }

                return string.Format("{0}, {1}", this.PhysicianLastName, this.PhysicianFirstName);
            }
        }
        public string PhysicianLastName { get; set; }

        public string PhysicianFirstName { get; set; }

        /// <summary>
        /// Stored separately and not derived from the first and last name fields, so it can differ
        /// from PhysicianName.
        /// </summary>
        public string PhysicianFullName { get; set; }

        public string PhysicianAddress { get; set; }

        public string PhysicianCity { get; set; }

        public string PhysicianState { get; set; }

        public string PhysicianZipCode { get; set; }

        public string PhysicianCountry { get; set; }

        public string PhysicianPhoneMain { get; set; }

        public string PhysicianPhoneFax { get; set; }

        public string PhysicianEmail { get; set; }

        public string PhysicianNpi { get; set; }

        public string FacilityKey { get; set; }

        public string FacilityLimsKey { get; set; }
        public string FacilityLimsId { get; set; }

        public string FacilityName { get; set; }

        public string FacilityAddress { get; set; }

        public string FacilityAddressLine2 { get; set; }

        public string FacilityCity { get; set; }

        public string FacilityState { get; set; }

        public string FacilityCountry { get; set; }

        public string FacilityCounty { get; set; }

        public string FacilityZipCode { get; set; }

        public string FacilityPhoneMain { get; set; }

        public string FacilityPhoneFax { get; set; }

        public string FacilityContact { get; set; }

        public string FacilityContactLastName { get; set; }

        public string FacilityContactFirstName { get; set; }

        public string FacilityEmail { get; set; }

        public string FacilityLabType { get; set; }
        public string FacilityLabTypeOther { get; set; }
        public string FacilityLabTypeNumber { get; set; }
        public string FacilityType { get; set; }
        public string FacilityTypeOther { get; set; }

        public string FacilityNpi { get; set; }

        public string FacilityAgencyNumber { get; set; }

        public string FacilityCliaNumber { get; set; }

        public string FacilityDepartment { get; set; }

        public string FacilityStateCode { get; set; }
        public string FacilityCountyCode { get; set; }

        public string ExternalContactKey { get; set; }
        /// <summary>
        /// Stored independently of ExternalContactDisplayName, which is built from the separate
        /// name parts below.
        /// </summary>
        public string ExternalContactFullName { get; set; }
        /// <summary>LastName + "," + FirstName</summary>
        public string ExternalContactDisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(this.ExternalContactLastName) && string.IsNullOrEmpty(this.ExternalContactFirstName))
                {
                    return "";
                }
                return string.Format("{0}, {1} {2}", this.ExternalContactLastName, this.ExternalContactFirstName, this.ExternalContactMiddleName);
            }
        }
        public string ExternalContactLastName { get; set; }

        public string ExternalContactFirstName { get; set; }

        public string ExternalContactMiddleName { get; set; }

        public string ExternalContactPhoneMain { get; set; }

        public string ExternalContactEmail { get; set; }

        public string ExternalContactFax { get; set; }

        public string ExternalContactAddress { get; set; }

        public string ExternalContactState { get; set; }

        public string ExternalContactCounty { get; set; }

        public string ExternalContactCity { get; set; }

        public string ExternalContactZipCode { get; set; }

        /// <summary>
        /// The primary and secondary insurance blocks have the same set of fields and are kept as
        /// separate flat properties rather than a shared nested type.
        /// </summary>
        public string PrimaryInsuranceKey { get; set; }
        public string PrimaryInsuranceLimsKey { get; set; }

        public string PrimaryInsuranceName { get; set; }

        public string PrimaryInsuranceCompName { get; set; }

        public string PrimaryInsuranceAddress { get; set; }

        public string PrimaryInsuranceAddress2 { get; set; }

        public string PrimaryInsuranceCity { get; set; }

        public string PrimaryInsuranceState { get; set; }

        public string PrimaryInsuranceZipCode { get; set; }

        public string PrimaryInsurancePhoneMain { get; set; }

        public string PrimaryInsurancePhoneFax { get; set; }

        public string PrimaryInsuranceContact { get; set; }

        public string PrimaryInsuranceEmail { get; set; }

        public string PrimaryInsuranceCountry { get; set; }

        public string PrimaryInsurancePolicyId { get; set; }

        public string PrimaryInsuranceGroupNumber { get; set; }

        public string PrimaryInsuranceSubscriberNumber { get; set; }

        public string PrimaryInsuranceInsuredName { get; set; }

        public string PrimaryInsuranceRelationshipToInsured { get; set; }

        public DateTime? PrimaryInsuranceInjuryDate { get; set; }

        public string PrimaryInsuranceStatus { get; set; }
        public string PrimaryInsuranceCode { get; set; }
        public string PrimaryInsuranceCategory { get; set; }
        public string PrimaryInsuranceType { get; set; }

        public string SecondaryInsuranceKey { get; set; }
        public string SecondaryInsuranceLimsKey { get; set; }

        public string SecondaryInsuranceName { get; set; }

        public string SecondaryInsuranceCompName { get; set; }

        public string SecondaryInsuranceAddress { get; set; }

        public string SecondaryInsuranceAddress2 { get; set; }

        public string SecondaryInsuranceCity { get; set; }

        public string SecondaryInsuranceState { get; set; }

        public string SecondaryInsuranceZipCode { get; set; }

        public string SecondaryInsurancePhoneMain { get; set; }

        public string SecondaryInsurancePhoneFax { get; set; }

        public string SecondaryInsuranceContact { get; set; }

        public string SecondaryInsuranceEmail { get; set; }

        public string SecondaryInsuranceCountry { get; set; }

        public string SecondaryInsurancePolicyId { get; set; }

        public string SecondaryInsuranceGroupNumber { get; set; }

        public string SecondaryInsuranceSubscriberNumber { get; set; }

        public string SecondaryInsuranceInsuredName { get; set; }

        public string SecondaryInsuranceRelationshipToInsured { get; set; }

        public DateTime? SecondaryInsuranceInjuryDate { get; set; }

        public string SecondaryInsuranceStatus { get; set; }
        public string SecondaryInsuranceCode { get; set; }
        public string SecondaryInsuranceCategory { get; set; }
        public string SecondaryInsuranceType { get; set; }

        /// <summary>
        /// The two test lists start as empty lists, so they are non-null unless explicitly set to
        /// null. By contrast, AttachedFiles, Trends, IcdCodes and EpiQuestions start out null.
        /// </summary>
        public List<TestInfo> TestsSelected { get; set; } = new List<TestInfo>();

        public List<TestInfo> ConfirmationTestsSelected { get; set; } = new List<TestInfo>();

        #endregion
    }
}
