/*
 * Describes one Vermont lab test order as a flat record. Fill methods copy creator, patient,
 * contact and facility details from their source objects into plain string fields, so later
 * changes to those objects do not reach the order; insurance, specimen and test selections are set
 * directly. Read-only properties are computed on every read from the stored values, chiefly Status
 * and the date fields, to give report flags, the lab receipt date, the expected final report time,
 * amend eligibility, display names and patient age strings. No call order is required, since a
 * derived value reflects whatever the fields hold when it is read.
 */
using System;
using System.Collections.Generic;

using ALDANIX.Business.Enums;

namespace ALDANIX.Business.Entity
{
    namespace Vermont
    {
        public class VTTestOrderInfo : EntityRecord
        {
            #region Prefix
            public override String Prefix
            {
                get { return "OID"; }
            }
            #endregion
            #region Variables
            /// <summary>
            /// Backing field for Status; until assigned it holds the enum's default value 0, and
            /// CanAmend, DateReceivedInLab and DateFinalReportExpected all branch on it.
            /// </summary>
            private TestOrderStatus _status;
            #endregion
            #region Functions
            #region ToString
            /// <summary>
            /// Builds a short label from the inherited Key and the SpecimenId, e.g. Key "K1" and
            /// SpecimenId "S9" give "TestOrderInfo - K1 - (S9)"; a null part is concatenated as
            /// empty text, so no exception is thrown.
            /// </summary>
            [NoJournal]
            public override String ToString()
            {
                return "TestOrderInfo - " + Key + " - (" + SpecimenId + ")";
            }
            #endregion
            #endregion
            #region Properties
            public Boolean IsPending { get; set; }
            [NoJournal]
            public String FormKey { get; set; }
            [NoJournal]
            public String FormName { get; set; }
            public String UserLocalTime { get; set; }
            [NoJournal]
            public Boolean HasAccessioningReport { get; set; }
            [NoJournal]
            public Boolean HasAmendedReport { get; set; }
            [NoJournal]
            public Boolean HasPrelimReport { get; set; }
            /// <summary>
            /// True when any of the preliminary, final or other report flags is set; the amended,
            /// accessioning and unread flags are not consulted, so an order with only
            /// HasAmendedReport set yields false.
            /// </summary>
            [NoJournal]
            public Boolean HasAnyReport
            {
                get
                {
                    return this.HasPrelimReport || this.HasFinalReport || this.HasOtherReports;
                }
            }
            [NoJournal]
            public Boolean HasFinalReport { get; set; }
            [NoJournal]
            public Boolean HasUnreadReport { get; set; }
            [NoJournal]
            public Boolean HasOtherReports { get; set; }
            [NoJournal]
            public Boolean IsLocked { get; set; }
            [NoJournal]
            public Boolean IsNew { get; set; }
            #region Dates
            public DateTime? DateReceived { get; set; }
            /// <summary>
            /// Exposes the inherited CreationDate under another name; the empty setter discards any
            /// assigned value, so writing DateCreated, for instance during deserialization, leaves
            /// CreationDate unchanged.
            /// </summary>
            public DateTime DateCreated
            {
                get
                {
                    return this.CreationDate;
                }
                set{}
            }
            public DateTime? DateEstimatedCompleteion { get; set; }
            public DateTime? DateApproved { get; set; }
            public DateTime? DateCollected { get; set; }
            public DateTime? TimeCollected { get; set; }
            public DateTime? DateSubmitted { get; set; }
            public DateTime? DateSigned { get; set; }
            public DateTime? DateCompleted { get; set; }
            public DateTime? DateSentToLab { get; set; }
            public DateTime? DateAmended { get; set; }
            public DateTime? DateFirstAmend { get; set; }
            public DateTime? DateInProcess { get; set; }
            public DateTime? DateCanceled { get; set; }
            /// <summary>
            /// The comparison depends on the numeric order of TestOrderStatus: every member whose
            /// value is at or above ReceivedInLab counts as received. Even then the result is null
            /// when DateReceived was never set, so callers can see null, MinValue or a real date.
            /// </summary>
            public DateTime? DateReceivedInLab
            {
                get
                {
                    // If the test has been received in lab, return the original date the test was received.
                    // If not received, then return DateTime.MinValue
                    if (this.Status >= TestOrderStatus.ReceivedInLab)
                        return this.DateReceived;
                    return DateTime.MinValue;
                }
            }
            public DateTime? DateFinalReportReceived { get; set; }
            public DateTime? DateFinalReportViewed { get; set; }
            public DateTime? DateAmendedReportReceived { get; set; }
            public DateTime? DateAmendedReportViewed { get; set; }
            /// <summary>
            /// Projects a date only while no final report exists and the lab receipt date is real,
            /// meaning neither null nor the MinValue marker; the estimate is receipt plus 48 hours,
            /// e.g. received Monday 09:30 gives Wednesday 09:30. Once HasFinalReport is true, or
            /// before receipt, it returns null.
            /// </summary>
            public DateTime? DateFinalReportExpected
            {
                get
                {
                    if (!this.HasFinalReport && this.DateReceivedInLab != null && this.DateReceivedInLab != DateTime.MinValue)
                        return this.DateReceivedInLab.Value.AddHours(48);
                    return null;
                }
            }
            #endregion
            /// <summary>
            /// Decides whether the order may be amended: first an age cutoff on CreationDate, then
            /// by status, where Amended and Completed qualify and Released qualifies only once
            /// DateFinalReportReceived is set; every other status returns false.
            /// </summary>
            [NoJournal]
            public Boolean CanAmend
            {
                get
                {
                    // The cutoff is measured from midnight today, not the current time: an order
                    // created exactly 30 days before today at 00:00 is refused, while one created
                    // at 00:01 that day is still allowed.
                    if (this.CreationDate <= DateTime.Today.AddDays(-30))
                        return false;

                    switch(this.Status)
                    {
                        case TestOrderStatus.Amended:
                        case TestOrderStatus.Completed:
                            return true;
                        case TestOrderStatus.Released:
                            return this.DateFinalReportReceived != null;
                        default:
                            return false;
                    }
                }
            }
            /// <summary>
            /// Has no initializer, so it stays null until assigned and callers must check before
            /// adding.
            /// </summary>
            [NoJournal]
            public List<Object> Trends { get; set; }
            public Boolean IsHold { get; set; }
            public String ReceivedBy { get; set; }
            public String ProcessedBy { get; set; }
            public String Outcome {get;set;}
            public String OutcomePending { get; set; }
            public String DisplayStatus { get; set; }
            /// <summary>
            /// Plain wrapper over _status with no validation, so any enum value, including
            /// undefined numeric ones, can be stored.
            /// </summary>
            public TestOrderStatus Status
            {
                get { return this._status; }
                set { this._status = value; }
            }
            /// <summary>
            /// Enum ToString yields the member name, e.g. "Completed"; an undefined numeric value
            /// is rendered as its number.
            /// </summary>
            public String StatusString
            {
                get { return this.Status.ToString(); }
            }
            public String SpecimenId { get; set; }
            public String SpecimenType { get; set; }
            public String SpecimenComment { get; set; }
            public String SpecimenTemperature { get; set; }
            public String SpecimenVolume { get; set; }
            public String ExternalId { get; set; }
            public String LimsAccessionId { get; set; }
            public String BillingMethod { get; set; }
            public String Comment { get; set; }
            #region Created By
            public String CreatedByLastName { get; set; }
            public String CreatedByFirstName { get; set; }
            public String CreatedByTitle { get; set; }
            public String CreatedByEmail { get; set; }
            public String CreatedByPhoneMain { get; set; }
            /// <summary>
            /// Copies the user's key, names, title, email and main phone into the CreatedBy fields,
            /// including the inherited CreatedByKey; a null user throws NullReferenceException on
            /// the first access, before any field changes.
            /// </summary>
            public void FillCreatedBy(UserInfo user)
            {
                this.CreatedByKey = user.Key;
                this.CreatedByLastName = user.LastName;
                this.CreatedByFirstName = user.FirstName;
                this.CreatedByTitle = user.UserTitle;
                this.CreatedByEmail = user.EmailAddress;
                this.CreatedByPhoneMain = user.PhoneMain;
            }
            #endregion
            #region Patient
            public String PatientKey {get; set;}
            public String PatientClientKey { get; set; }
            public String PatientLimsPID { get; set; }
            public String PatientLastName { get; set; }
            public String PatientMiddleName { get; set; }
            public String PatientFirstName { get; set; }
            public String PatientSocialSecurityNumber { get; set; }
            public String PatientAddress { get; set; }
            public String PatientAddress2 { get; set; }
            public String PatientCity { get; set; }
            public String PatientState { get; set; }
            public String PatientZipCode { get; set; }
            public String PatientCounty { get; set; }
            public String PatientCountry { get; set; }
            public String PatientMrn { get; set; }
            public String PatientDateOfBirth { get; set; }
            public String PatientGender { get; set; }
            public String PatientGenderOther { get; set; }
            public String PatientPhoneMain { get; set; }
            public String PatientPhoneSecondary { get; set; }
            public String PatientEthnicity { get; set; }
            #region PatientFullName
            /// <summary>
            /// Formats "Last, First Middle" and returns an empty string only when both last and
            /// first names are null or empty; a missing middle name leaves a trailing space, and a
            /// lone last name X gives "X,  " with two spaces.
            /// </summary>
            public String PatientFullName
            {
                get
                {
                    if (String.IsNullOrEmpty(this.PatientLastName) && String.IsNullOrEmpty(this.PatientFirstName))
                        return "";
                    return this.PatientLastName + ", " + this.PatientFirstName + " " + this.PatientMiddleName;
                }
            }
            #endregion
            #region PatientAge
            /// <summary>
            /// Returns whole years as text, or "-1" when no birth date is stored; a birth date in
            /// the future or within the current calendar year gives "0".
            /// </summary>
            public String PatientAge
            {
                get
                {
                    if (string.IsNullOrEmpty(this.PatientDateOfBirth))
                        return "-1";

                    // Convert.ToDateTime parses the stored string with the current culture, so an
                    // unparsable value throws FormatException from this getter.
                    DateTime dob = Convert.ToDateTime(this.PatientDateOfBirth);
                    DateTime now = DateTime.Now;
                    int age = now.Year - dob.Year;
                    if (age > 0)
                    {
                        // Subtracts one when this year's birthday is still ahead, since
                        // Convert.ToInt32 turns the comparison into 1 or 0; e.g. born mid-June and
                        // read early March 20 calendar years later gives 20 - 1 = 19.
                        age -= Convert.ToInt32(now.Date < dob.Date.AddYears(age));
                    }
                    else
                    {
                        age = 0;
                    }
                    return age.ToString();
                }
            }
            #endregion
            #region PatientAgeFormatted
            /// <summary>
            /// Builds a readable age: "-1" for a missing or not-yet-past birth date, whole years
            /// when at least one, otherwise months, otherwise days. It repeats the year calculation
            /// used by PatientAge.
            /// </summary>
            public String PatientAgeFormatted
            {
                get
                {
                    if (String.IsNullOrEmpty(this.PatientDateOfBirth))
                        return "-1";
                    DateTime dob = Convert.ToDateTime(this.PatientDateOfBirth);
                    DateTime now = DateTime.Now;
                    if (dob >= now)   //DOB is greater than or equal to today
                        return "-1";
                    // Total elapsed time, used only for the day count when less than a full month
                    // has passed.
                    TimeSpan ts = now - dob;
                    int age = now.Year - dob.Year;
                    int months = 0;
                    int days = 0;
                    if (age > 0)
                    {
                        age -= Convert.ToInt32(now.Date < dob.Date.AddYears(age));
                    }
                    else
                    {
                        age = 0;
                    }
                    // For children under one year, months are counted across the year boundary and
                    // reduced by one if the birth day of the month is not yet reached; e.g. born
                    // on the 20th of November and read on the 10th of March the next year gives 12
                    // - 11 + 3 = 4, then 10 < 20 gives 3.
                    if (age == 0)
                    {
                        if (now.Year == dob.Year)
                            months = now.Month - dob.Month;
                        else
                            months = 12 - dob.Month + now.Month;
                        if (now.Day < dob.Day)
                            months--;
                        // Days are filled only when no full month has passed; otherwise days stays
                        // 0.
                        if (months == 0)
                            days = ts.Days;
                    }
                    String result = String.Empty;
                    // Output order is "1 Year", "N Years", "N Month" with the unit kept singular
                    // (e.g. "3 Month"), then days, where both 0 and 1 elapsed days give "1 Day"
                    // and larger counts give "N Days".
                    if (age == 1)
                        return "1 Year";
                    else if (age > 0)
                        return String.Format("{0} Years", age);
                    else if (months > 0)
                        return String.Format("{0} Month", months);
                    else if (days == 1)
                        return "1 Day";
                    else if (days == 0)
                        return "1 Day";
                    else if (days > 1)
                        return String.Format("{0} Days", days);
                    return result;
                }
            }            
            #endregion
            #region FillPatientDetails
            /// <summary>
            /// Copies identity, address, birth date, gender, phone and ethnicity fields from the
            /// patient; PatientClientKey is not set here and keeps its prior value. A null patient
            /// throws NullReferenceException before any field changes.
            /// </summary>
            public void FillPatientDetails(PatientInfo patient)
            {
                this.PatientKey = patient.Key;
                this.PatientLimsPID = patient.LimsPID;
                this.PatientMrn = patient.Mrn;
                this.PatientLastName = patient.LastName;
                this.PatientMiddleName = patient.MiddleName;
                this.PatientFirstName = patient.FirstName;
                this.PatientSocialSecurityNumber = patient.SocialSecurityNumber;
                this.PatientAddress = patient.Address;
                this.PatientAddress2 = patient.Address2;
                this.PatientCity = patient.City;
                this.PatientState = patient.State;
                this.PatientZipCode = patient.ZipCode;
                this.PatientCounty = patient.County;
                this.PatientCountry = patient.Country;
                this.PatientDateOfBirth = patient.DateOfBirth;
                this.PatientGender = patient.Gender;
                this.PatientGenderOther = patient.GenderOther;
                this.PatientPhoneMain = patient.PhoneMain;
                this.PatientPhoneSecondary = patient.PhoneSecondary;
                this.PatientEthnicity = patient.Ethnicity;
            }
            #endregion
            #endregion
            #region Contact
            public String ContactKey {get; set;}
            public String ContactClientKey { get; set; }
            #region ContactFullName
            /// <summary>
            /// Same pattern as PatientFullName without a middle name: empty only when both parts
            /// are null or empty, otherwise "Last, First".
            /// </summary>
            public String ContactFullName
            {
                get
                {
                    if (String.IsNullOrEmpty(this.ContactLastName) && String.IsNullOrEmpty(this.ContactFirstName))
                        return "";
                    return this.ContactLastName + ", " + this.ContactFirstName;
                }
            }
            #endregion
            public String ContactLastName { get; set; }
            public String ContactFirstName { get; set; }
            public String ContactAddress { get; set; }
            public String ContactAddress2 { get; set; }
            public String ContactCity { get; set; }
            public String ContactState { get; set; }
            public String ContactZipCode { get; set; }
            public String ContactCountry { get; set; }
            public String ContactPhoneMain { get; set; }
            public String ContactPhoneFax { get; set; }
            public String ContactEmail { get; set; }
            public String ContactNpi { get; set; }
            #region FillContactDetails
            /// <summary>
            /// Copies the contact's address, names, phones, email and NPI; ContactClientKey is
            /// taken from the contact's LimsId. A null contact throws NullReferenceException on the
            /// first access.
            /// </summary>
            public void FillContactDetails(ContactInfo contact)
            {
                this.ContactAddress = contact.Address;
                this.ContactAddress2 = contact.Address2;
                this.ContactCity = contact.City;
                this.ContactState = contact.State;
                this.ContactZipCode = contact.ZipCode;
                this.ContactCountry = contact.Country;
                this.ContactKey = contact.Key;
                this.ContactClientKey = contact.LimsId;
                this.ContactLastName = contact.LastName;
                this.ContactFirstName = contact.FirstName;
                this.ContactPhoneMain = contact.PhoneMain;
                this.ContactPhoneFax = contact.PhoneFax;
                this.ContactEmail = contact.Email;
                this.ContactNpi = contact.Npi;
            }
            #endregion
            #endregion
            #region Facility
            public String FacilityKey { get; set; }
            public String FacilityClientKey { get; set; }
            public String FacilityName { get; set; }
            public String FacilityAddress { get; set; }
            public String FacilityAddress2 { get; set; }
            public String FacilityCity { get; set; }
            public String FacilityState { get; set; }
            public String FacilityCountry { get; set; }
            public String FacilityCounty { get; set; }
            public String FacilityZipCode { get; set; }
            public String FacilityPhoneMain { get; set; }
            public String FacilityPhoneFax { get; set; }
            public String FacilityEmail { get; set; }
            #region FillFacilityDetails
            /// <summary>
            /// Copies name, address, phone and email details from the facility; FacilityClientKey
            /// is not assigned here and keeps its prior value.
            /// </summary>
            public void FillFacilityDetails(FacilityInfo Facility)
            {
                this.FacilityKey = Facility.Key;
                this.FacilityName = Facility.Name;
                this.FacilityAddress = Facility.Address;
                this.FacilityAddress2 = Facility.Address2;
                this.FacilityCity = Facility.City;
                this.FacilityState = Facility.State;
                this.FacilityZipCode = Facility.ZipCode;
                this.FacilityCountry = Facility.Country;
                this.FacilityCounty = Facility.County;
                this.FacilityPhoneMain = Facility.PhoneMain;
                this.FacilityPhoneFax = Facility.PhoneFax;
                this.FacilityEmail = Facility.Email;
            }
            #endregion
            #endregion
            #region PatientPrimaryInsurance
            /// <summary>
            /// Primary and secondary insurance are flattened into strings; none of the Fill methods
            /// in this class sets them, so they change only through direct assignment.
            /// </summary>
            public String PatientPrimaryInsuranceKey { get; set; }
            public String PatientInsuranceMedicaid { get; set; }
            public String PatientPrimaryInsuranceName { get; set; }
            public String PatientPrimaryInsuranceIDNumber { get; set; }
            public String PatientPrimaryInsuranceGroupNumber { get; set; }
            public String PatientPrimaryInsuranceSubscriberName { get; set; }
            public String PatientPrimaryInsuranceRelationshipToSubscriber { get; set; }
            #endregion
            #region PatientSecondaryInsurance
            public String PatientSecondaryInsuranceKey { get; set; }
            public String PatientSecondaryInsuranceName { get; set; }
            public String PatientSecondaryInsuranceGroupNumber { get; set; }
            public String PatientSecondaryInsuranceSubscriberName { get; set; }
            public String PatientSecondaryInsuranceRelationshipToSubscriber { get; set; }
            public String PatientSecondaryInsuranceIDNumber { get; set; }
            #endregion
            public String ReceivedComment { get; set; }
            public String PhysicianName { get; set; }
            public String ReasonForTest { get; set; }
            public String SiteCode { get; set; }
            public String PatientOccupation { get; set; }
            public String PatientEmployer { get; set; }
            public String ResponsiblePartyName { get; set; }
            public String ResponsiblePartyAddress { get; set; }
            public String ResponsiblePartyCity { get; set; }
            public String ResponsiblePartyState { get; set; }
            public String ResponsiblePartyZipCode { get; set; }
            /// <summary>
            /// Uses the same enum as Status but is stored separately; the derived properties in
            /// this class read only Status.
            /// </summary>
            public TestOrderStatus DataEntryStatus { get; set; }
            public Boolean PatientSignature { get; set; }
            public Boolean CreatedBySignature { get; set; }
            #region ICD Codes
            /// <summary>
            /// Starts as an empty list so items can be added without a null check; assigning null
            /// replaces it.
            /// </summary>
            public List<String> IcdCodes { get; set; } = new List<String>();
            #endregion
            #region Tests
            /// <summary>
            /// Tests, panels and confirmation tests each start as empty lists, like IcdCodes.
            /// </summary>
            public List<TestInfo> Tests { get; set; } = new List<TestInfo>();
            public List<String> TestPanels { get; set; } = new List<String>();
            public List<TestInfo> ConfirmationTests { get; set; } = new List<TestInfo>();
            /// <summary>
            /// Keys compare with OrdinalIgnoreCase, so "Report.pdf" and "REPORT.PDF" address the
            /// same entry: calling Add with both throws ArgumentException, while the indexer
            /// overwrites.
            /// </summary>
            public Dictionary<String, Byte[]> AttachedFiles { get; set; } = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            #endregion
            #region Contacts
            public List<ContactInfo> Contacts { get; set; } = new List<ContactInfo>();
            #endregion
            //Specimen Source/Site/Reason for test
            #region Specimen Source
            #region Source Fields
            public List<String> SpecimenSource { get; set; }
            /// <summary>
            /// SpecimenSite and ReasonForTesting, like SpecimenSource, have no initializer and are
            /// null until assigned.
            /// </summary>
            public List<String> SpecimenSite {get;set;}
            public List<String> ReasonForTesting { get; set; }
            #endregion
            #region Source Other Fields
            /// <summary>
            /// Free-text companions to the three lists above; nothing in this class links them to
            /// or checks them against those lists.
            /// </summary>
            public String SpecimenSourceOther { get; set; }
            public String SpecimenSiteOther { get; set; }
            public String ReasonForTestOther { get; set; }
            #endregion
            #endregion

            #region Selected Tests
            /// <summary>
            /// Selection lists also start empty; they are separate from Tests and
            /// ConfirmationTests, and nothing here keeps them in step.
            /// </summary>
            public List<String> TestsSelected { get; set; } = new List<String>();
            public List<String> ConfirmationTestsSelected { get; set; } = new List<String>();
            #endregion
            #endregion
        }
    }
}
