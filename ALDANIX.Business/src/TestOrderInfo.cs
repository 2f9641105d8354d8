/*
 * Holds the full state of one test order as settable properties. The properties are grouped into
 * regions for the order itself and for each party involved: coordinator, provider, creator,
 * contact, collector, patient, physician, facilities, lab contact and insurers. A few read-only
 * properties compute display values from the stored ones, such as names joined from last and first
 * parts, a report-presence flag, the status enum name and the patient's age. These computed values
 * are evaluated on every read and keep no state, so they follow any change to the fields they use.
 * No call order is required, but reading PatientAge parses the stored date strings and throws if
 * they are not readable dates.
 */
using ALDANIX.Business;
using System;
using System.Collections.Generic;
using ALDANIX.Business.Enums;

namespace ALDANIX.Business
{
    /// <summary>
    /// Represents a Test Order information.
    /// </summary>
    public class TestOrderInfo : EntityRecord
    {
        public string FormKey { get; set; }
        /// <summary>
        /// Overrides the base class Prefix with the fixed text "OID"; with no setter, every
        /// instance returns this same value.
        /// </summary>
        public override string Prefix => "OID";
        public string FormName { get; set; }
        /// <summary>
        /// Stored as text rather than a DateTime, so this class does no time zone conversion on it.
        /// </summary>
        public string UserLocalTime { get; set; }
        public bool HasAccessioningReport { get; set; }
        public bool HasPrelimReport { get; set; }
        public bool HasFinalReport { get; set; }
        public bool HasOtherReports { get; set; }
        /// <summary>
        /// Computed on every read, and HasAccessioningReport is left out of it. An order with only
        /// an accessioning report gives false, while one with only a preliminary report gives true.
        /// </summary>
        public bool HasAnyReport => HasPrelimReport || HasFinalReport || HasOtherReports;
        public bool HasUnreadReport { get; set; }
        public bool IsNew { get; set; }
        public bool IsWaitingForNotification { get; set; }
        public string SpecimenId { get; set; }
        public string SpecimenType { get; set; }
        public string SpecimenTypeOther { get; set; }
        public string SpecimenCondition { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Keyed by string with each value a whole byte array, so all attached content is held in
        /// memory on the object. It is null until assigned.
        /// </summary>
        public Dictionary<string, byte[]> AttachedFiles { get; set; }
        public bool IsBillable { get; set; }
        /// <summary>
        /// Text rather than a bool, so checks against it must compare strings.
        /// </summary>
        public string IsFatal { get; set; }
        /// <summary>
        /// Non-nullable dates like this one read as DateTime.MinValue when never set, while the
        /// nullable ones read as null.
        /// </summary>
        public DateTime DateReceived { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime DateEstimatedCompleteion { get; set; }
        public DateTime? DateApproved { get; set; }
        public DateTime? DateCollected { get; set; }
        /// <summary>
        /// A separate nullable DateTime from DateCollected; this class does not combine the two or
        /// keep them in step.
        /// </summary>
        public DateTime? TimeCollected { get; set; }
        public DateTime DateSubmitted { get; set; }
        public DateTime DateCompleted { get; set; }
        public DateTime? DateSentToLab { get; set; }
        public DateTime DateOnset { get; set; }
        public string ExternalId { get; set; }
        public string ReferralId { get; set; }
        public string PreviousLabId { get; set; }
        public string AlienNumber { get; set; }
        public string ClinicCode { get; set; }
        public string InvestigationCode { get; set; }
        public string InvestigationId { get; set; }
        public string LimsAccessionId { get; set; }
        /// <summary>
        /// Declared as IEnumerable, so if a lazily evaluated sequence is assigned, it is evaluated
        /// again on each enumeration.
        /// </summary>
        public IEnumerable<string> PanelList { get; set; }
        public string BillingMethod { get; set; }
        public string RecordType { get; set; }
        public bool IsHold { get; set; }
        public string ReceivedBy { get; set; }
        public string ProcessedBy { get; set; }
        public string Outcome { get; set; }
        /// <summary>
        /// Stored separately and not derived from Status, so the two can differ.
        /// </summary>
        public string DisplayStatus { get; set; }
        public string CnsOther { get; set; }
        public TestOrderStatus Status { get; set; }
        /// <summary>
        /// Returns the name of the current TestOrderStatus member as written in the enum, so
        /// renaming a member changes this text. A numeric value with no named member yields its
        /// digits instead.
        /// </summary>
        public string StatusString => Status.ToString();
        public string CardNumber { get; set; }
        public string CardHolderName { get; set; }
        public string CardExpireDate { get; set; }
        public string CardBillingAddress { get; set; }
        public string ShippingProvider { get; set; }
        public string ShippingLabel { get; set; }
        public string TrackingNumber { get; set; }
        public DateTime? DateShipped { get; set; }
        /// <summary>
        /// Like the other list properties here, it has no initializer and is null until assigned.
        /// </summary>
        public List<string> ShippingConditions { get; set; }
        public string OfficialKey { get; set; }
        /// <summary>
        /// Text rather than a bool, like several other yes/no style fields in this class.
        /// </summary>
        public string OfficialHasApproved { get; set; }
        /// <summary>
        /// Uses the "Last, First" form only when both parts are non-empty. If either part is null
        /// or empty, it returns OfficialName as stored, which may itself be null.
        /// </summary>
        public string OfficialDisplayName
        {
            get
            {
                if (!string.IsNullOrEmpty(OfficialLastName) && !string.IsNullOrEmpty(OfficialFirstName))
                    return $"{OfficialLastName}, {OfficialFirstName}";
                // Reached when either name part is missing, even if the other is set. For example,
                // last name "X" with an empty first name returns OfficialName, not "X, ".
                return OfficialName;
            }
        }
        public string OfficialName { get; set; }
        public string OfficialLastName { get; set; }
        public string OfficialFirstName { get; set; }
        public DateTime? OfficialDateOfApproval { get; set; }
        public string OfficialPhone { get; set; }
        public string OfficialEmail { get; set; }
        public string OfficialPhoneFax { get; set; }
        public string OfficialState { get; set; }
        public string OfficialFacilityType { get; set; }
        public string OfficialAddress { get; set; }
        public string OfficialAddressLine2 { get; set; }
        public string OfficialCity { get; set; }
        public string OfficialCountry { get; set; }
        public string OfficialCounty { get; set; }
        public string OfficialZipCode { get; set; }
        public string OfficialAgencyNumber { get; set; }
        public string OfficialCliaNumber { get; set; }
        public string OfficialDepartment { get; set; }
        public string OfficialTitle { get; set; }
        public string OfficialProgram { get; set; }
        public string OfficialHAICoordinatorID { get; set; }
        /// <summary>
        /// Each multi-choice list pairs with an ...Other text field; nothing here checks one
        /// against the other.
        /// </summary>
        public List<string> CarbapenemaseResistanceGene { get; set; }
        public string CarbapenemaseResistanceGeneOther { get; set; }
        public List<string> GeneSpecies { get; set; }
        public string GeneSpeciesOther { get; set; }
        public string ScreeningReason { get; set; }
        public string ScreeningReasonOther { get; set; }
        public string Symptoms { get; set; }
        public string Risk { get; set; }
        public IEnumerable<string> IcdCodes { get; set; }
        public IEnumerable<string> Drugs { get; set; }
        /// <summary>
        /// Elements are untyped, so readers must cast each item to the type they expect.
        /// </summary>
        public IEnumerable<object> Analytes { get; set; }
        public IEnumerable<object> Tests { get; set; }
        public string CdcSpecial { get; set; }
        public string OutbreakCode { get; set; }
        public string HasPatientRecentlyBeenSampled { get; set; }
        public string HasLegalTies { get; set; }

        #region Coordinator

        /// <summary>
        /// Joined without checks, and interpolating null gives an empty string. Both parts null
        /// gives ", ", and a last name "X" alone gives "X, ".
        /// </summary>
        public string CoordinatorName => $"{CoordinatorLastName}, {CoordinatorFirstName}";
        public string CoordinatorLastName { get; set; }
        public string CoordinatorFirstName { get; set; }
        public string CoordinatorTitle { get; set; }

        #endregion

        #region Provider

        /// <summary>
        /// Follows the same "Last, First" pattern as CoordinatorName, with the same results when
        /// parts are missing.
        /// </summary>
        public string ProviderName => $"{ProviderLastName}, {ProviderFirstName}";
        public string ProviderLastName { get; set; }
        public string ProviderFirstName { get; set; }
        public string ProviderPhoneMain { get; set; }
        public string ProviderPhoneFax { get; set; }
        public string ProviderAddress { get; set; }
        public string ProviderState { get; set; }
        public string ProviderCounty { get; set; }
        public string ProviderCity { get; set; }
        public string ProviderZipCode { get; set; }

        #endregion

        #region Order
        
        /// <summary>
        /// Answers in this region are mostly stored as text, including yes/no questions, with lists
        /// used for multi-select answers.
        /// </summary>
        public string PreviousResults { get; set; }
        public string IsolateId { get; set; }
        public string HasBeenAroundConfirmedCase { get; set; }
        public string OrderingPhysicianInitials { get; set; }
        public string SpecimenTemperature { get; set; }
        public string RequestSpecialRequirements { get; set; }
        public List<string> MaterialSubmitted { get; set; }
        public string MaterialSubmittedOther { get; set; }
        public List<string> MaterialTypeModifier { get; set; }
        public string MaterialTypeModifierOther { get; set; }
        public string ClinicalHistory { get; set; }
        public List<string> SpecimenSource { get; set; }
        public string TBCIdentificationMethod { get; set; }
        public string TBCIdentificationMethodOther { get; set; }
        public string RIFResistance { get; set; }
        public string DSTPerformed { get; set; }
        /// <summary>
        /// Separate from the single ScreeningReason string above; the two are not kept in step.
        /// </summary>
        public List<string> ScreeningReasons { get; set; }
        public string DSTMethod { get; set; }
        public List<string> TestsRequested { get; set; }
        public string ReportOfVerifiedCaseOfTuberculosis { get; set; }
        public string MaterialApproved { get; set; }
        public string SuspectedDisease { get; set; }
        public string TravelHistory { get; set; }
        public string HasMTBCBeenIdentified { get; set; }
        public string HasPSQBeenPerformedPreviously { get; set; }
        /// <summary>
        /// Nullable, so null means no previous collection date was given.
        /// </summary>
        public DateTime? PreviousDateCollection { get; set; }
        public string ReasonOfSecondTest { get; set; }
        public string PatientType { get; set; }
        #endregion

        #region Created

        public string CreatedByKey { get; set; }
        /// <summary>
        /// Uses "First Last" order with a single space, unlike the comma form of the other names.
        /// With both parts null it returns a single space.
        /// </summary>
        public string CreatedByName => $"{CreatedByFirstName} {CreatedByLastName}";
        public string CreatedByLastName { get; set; }
        public string CreatedByFirstName { get; set; }
        public string CreatedByTitle { get; set; }
        public string CreatedByEmail { get; set; }
        public string CreatedByPhoneMain { get; set; }
        public string CreatedByFacilityKey { get; set; }

        #endregion

        #region  Contact

        public string ContactKey { get; set; }
        /// <summary>
        /// Rebuilt in "Last, First" form on each read from the two fields below.
        /// </summary>
        public string ContactName => $"{ContactLastName}, {ContactFirstName}";
        public string ContactLastName { get; set; }
        public string ContactFirstName { get; set; }
        public string ContactEmail { get; set; }
        #endregion

        #region Collector 

        /// <summary>
        /// Uses the same comma-joined pattern, so missing parts leave a bare comma and space.
        /// </summary>
        public string CollectorName => $"{CollectorLastName}, {CollectorFirstName}";
        public string CollectorLastName { get; set; }
        public string CollectorFirstName { get; set; }
        public string CollectorPhone { get; set; }
        public string CollectorEmail { get; set; }
        public string CollectorAddress { get; set; }
        public string CollectorCity { get; set; }
        public string CollectorState { get; set; }
        public string CollectorZipCode { get; set; }
        #endregion

        #region Patient

        /// <summary>
        /// The key, LIMS key and external pid are independent strings; none is derived from another
        /// here.
        /// </summary>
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
        /// <summary>
        /// Kept as text and parsed by PatientAge with Convert.ToDateTime, so it must be in a format
        /// the current culture can read.
        /// </summary>
        public string PatientDateOfBirth { get; set; }
        /// <summary>
        /// When set, PatientAge measures age up to this date instead of now; the same parsing rules
        /// as the birth date apply.
        /// </summary>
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
        /// <summary>
        /// With no middle name the result ends in a trailing space, for example "X, Y ".
        /// </summary>
        public string PatientName => $"{PatientLastName}, {PatientFirstName} {PatientMiddleName}";
        /// <summary>
        /// Returns the age in whole years as text, or "-1" when no birth date is stored.
        /// </summary>
        public string PatientAge
        {
            get
            {
                // "-1" marks a missing birth date, so callers can tell it apart from a real age of
                // "0".
                if (string.IsNullOrEmpty(PatientDateOfBirth))
                    return "-1";

                // Parsed with the current culture. Text that is not a date throws FormatException
                // here, so a bad stored value makes reading this property fail.
                DateTime start_date = Convert.ToDateTime(PatientDateOfBirth);
                // Uses the local clock, so the result can change at local midnight without any
                // stored value changing.
                DateTime end_date = DateTime.Now;

                if (!string.IsNullOrEmpty(PatientDateOfDeath))
                    end_date = Convert.ToDateTime(PatientDateOfDeath);

                // Starts from the difference in calendar years, which overcounts by one when the
                // birthday has not yet come round in the end year.
                var age = end_date.Year - start_date.Year;
                // A zero or negative difference, such as a birth date in the future, is reported
                // as 0 without the anniversary check.
                if (age > 0)
                {
                    // The bool converts to 1 when the anniversary (the birth date plus age years)
                    // is still after the end date, and to 0 otherwise. For example, a June birth
                    // date and a March end date 24 years later give 24, the anniversary is still
                    // ahead, and the result is 23. Comparing .Date ignores time of day. For a 29
                    // February birth, AddYears lands on 28 February in non-leap years, so that day
                    // already counts as the birthday.
                    age -= Convert.ToInt32(end_date.Date < start_date.Date.AddYears(age));
                }
                else
                {
                    age = 0;
                }

                // Returned as text, so callers doing arithmetic must parse it back and handle
                // "-1".
                return age.ToString();
            }
        }
        #endregion

        #region Physician

        public string PhysicianKey { get; set; }
        public string PhysicianLimsKey { get; set; }
        /// <summary>
        /// Rebuilt in "Last, First" form on each read, with the same empty-part behaviour as the
        /// other joined names.
        /// </summary>
        public string PhysicianName => $"{PhysicianLastName}, {PhysicianFirstName}";
        public string PhysicianLastName { get; set; }
        public string PhysicianFirstName { get; set; }
        public string PhysicianAddress { get; set; }
        public string PhysicianCity { get; set; }
        public string PhysicianState { get; set; }
        public string PhysicianZipCode { get; set; }
        public string PhysicianCountry { get; set; }
        public string PhysicianPhoneMain { get; set; }
        public string PhysicianPhoneFax { get; set; }
        public string PhysicianEmail { get; set; }
        public string PhysicianNpi { get; set; }
        #endregion
        
        #region Facility

        /// <summary>
        /// This group and the Collection Facility group below are separate sets of fields; setting
        /// one does not fill the other.
        /// </summary>
        public string FacilityKey { get; set; }
        public string FacilityLimsKey { get; set; }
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
        #endregion

        #region Collection Facility

        public string CollectionFacilityKey { get; set; }
        public string CollectionFacilityLimsKey { get; set; }
        public string CollectionFacilityName { get; set; }
        public string CollectionFacilityAddress { get; set; }
        public string CollectionFacilityAddressLine2 { get; set; }
        public string CollectionFacilityCity { get; set; }
        public string CollectionFacilityState { get; set; }
        public string CollectionFacilityCountry { get; set; }
        public string CollectionFacilityCounty { get; set; }
        public string CollectionFacilityZipCode { get; set; }
        public string CollectionFacilityPhoneMain { get; set; }
        public string CollectionFacilityPhoneFax { get; set; }
        /// <summary>
        /// Unlike FacilityContact, which is stored text, this value is computed as "Last, First"
        /// from the two fields that follow.
        /// </summary>
        public string CollectionFacilityContact => $"{CollectionFacilityContactLastName}, {CollectionFacilityContactFirstName}";
        public string CollectionFacilityContactLastName { get; set; }
        public string CollectionFacilityContactFirstName { get; set; }
        public string CollectionFacilityEmail { get; set; }
        public string CollectionFacilityLabType { get; set; }
        public string CollectionFacilityLabTypeOther { get; set; }
        public string CollectionFacilityLabTypeNumber { get; set; }
        public string CollectionFacilityTypeOther { get; set; }
        public string CollectionFacilityType { get; set; }
        public string CollectionFacilityAgencyNumber { get; set; }
        public string CollectionFacilityCliaNumber { get; set; }
        public string CollectionFacilityDepartment { get; set; }
        public string CollectionFacilityZALRIRIXName { get; set; }
        public string CollectionFacilityZALRIRIXOther { get; set; }
        public string CollectionFacilityPatientID { get; set; }
        #endregion

        #region Lab Contact

        public string LabContactKey { get; set; }
        /// <summary>
        /// Stored as given and not built from the first, middle and last name fields below, so the
        /// two can disagree.
        /// </summary>
        public string LabContactFullName { get; set; }
        public string LabContactLastName { get; set; }
        public string LabContactFirstName { get; set; }
        public string LabContactMiddleName { get; set; }
        public string LabContactPhoneMain { get; set; }
        public string LabContactEmail { get; set; }
        public string LabContactFax { get; set; }
        public string LabContactAddress { get; set; }
        public string LabContactState { get; set; }
        public string LabContactCounty { get; set; }
        public string LabContactCity { get; set; }
        public string LabContactZipCode { get; set; }
        #endregion

        #region Primary Insurance Provider

        /// <summary>
        /// The primary and secondary insurance groups mirror each other field for field and are
        /// stored independently.
        /// </summary>
        public string PrimaryInsuranceKey { get; set; }
        public string PrimaryInsuranceLimsKey { get; set; }
        public string PrimaryInsuranceName { get; set; }
        public string PrimaryInsuranceCompName { get; set; }
        public string PrimaryInsuranceAddress { get; set; }
        public string PrimaryInsuranceCity { get; set; }
        public string PrimaryInsuranceState { get; set; }
        public string PrimaryInsuranceZipCode { get; set; }
        public string PrimaryInsurancePhoneMain { get; set; }
        public string PrimaryInsurancePhoneFax { get; set; }
        public string PrimaryInsuranceContact { get; set; }
        public string PrimaryInsuranceEmail { get; set; }
        public string PrimaryInsuranceCountry { get; set; }
        public string PrimaryInsurancePolicyId { get; set; }
        public string PrimaryInsuranceRelationshipToInsured { get; set; }
        public string PrimaryInsuranceProviderCategory { get; set; }
        #endregion

        #region Secondary Insurance Provider

        /// <summary>
        /// Same layout as the primary group; any field left unset here stays null.
        /// </summary>
        public string SecondaryInsuranceKey { get; set; }
        public string SecondaryInsuranceLimsKey { get; set; }
        public string SecondaryInsuranceName { get; set; }
        public string SecondaryInsuranceCompName { get; set; }
        public string SecondaryInsuranceAddress { get; set; }
        public string SecondaryInsuranceCity { get; set; }
        public string SecondaryInsuranceState { get; set; }
        public string SecondaryInsuranceZipCode { get; set; }
        public string SecondaryInsurancePhoneMain { get; set; }
        public string SecondaryInsurancePhoneFax { get; set; }
        public string SecondaryInsuranceContact { get; set; }
        public string SecondaryInsuranceEmail { get; set; }
        public string SecondaryInsuranceCountry { get; set; }
        public string SecondaryInsurancePolicyId { get; set; }
        public string SecondaryInsuranceRelationshipToInsured { get; set; }
        public string SecondaryInsuranceProviderCategory { get; set; }
        #endregion
    }
}
