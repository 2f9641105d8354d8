using ALDANIX.Business.Enums;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ALDANIX.Business.Entity
{
    /// <summary>
    /// Represents information about a test order.
    /// </summary>
    public class TestOrderInfo : EntityRecord
    {
        /// <summary>
        /// Returns a string representation of the order
        /// </summary>
        public override string ToString()
        {
            // Key comes from the base record. Null parts join as empty text; for example, key K
            // and specimen S give "TestOrderInfo - K - (S)", and a null SpecimenId gives "()".
            return "TestOrderInfo - " + Key + " - (" + SpecimenId + ")";
        }
        /// <summary>
        /// The unique identifier of the order in the database
        /// </summary>
        public string QueueId { get; set; }

        /// <summary>
        /// True if the order has been synced to the server, false otherwise.
        /// </summary>
        public bool IsSynced { get; set; }

        /// <summary>
        /// True if the order is pending upload to the server, false otherwise.
        /// </summary>
        public bool IsPending { get; set; }

        /// <summary>
        /// A unique identifier for the physical form of the order used when entering the order.
        /// </summary>
        public string FormKey { get; set; }

        /// <summary>
        /// Returns the prefix for the unique identifier of the order.
        /// </summary>
        public override string Prefix => "OID";

        /// <summary>
        /// The name of the physical form of the order.
        /// </summary>
        public string FormName { get; set; }

        /// <summary>
        /// A local date and time representing when the order was submitted.
        /// </summary>
        public string UserLocalTime { get; set; }

        /// <summary>
        /// The unique identifier of the time zone of the user when the order was submitted.
        /// </summary>
        public string UserLocalTimezoneId { get; set; }

        /// <summary>
        /// True if the user was in daylight saving time when the order was submitted, false otherwise.
        /// </summary>
        public bool IsDaylightSavingTime
        {
            // False when DateSubmitted is null or no time zone id is stored. Each read looks the
            // zone up again through UserLocalTimezoneInfo, so a lookup failure there is thrown
            // from this getter too.
            get
            {
                if (DateSubmitted.HasValue)
                {
                    // TimeZoneInfo.IsDaylightSavingTime reads the value according to its Kind. A
                    // Utc value is converted into this zone, a Local value is converted from the
                    // machine's zone, and an Unspecified value is taken as already being in this
                    // zone. The Kind carried by DateSubmitted can therefore change the answer near
                    // a changeover.
                    return UserLocalTimezoneInfo?.IsDaylightSavingTime(DateSubmitted.Value) ?? false;
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the timezone info for the UserLocalTimezoneId
        /// </summary>
        public TimeZoneInfo UserLocalTimezoneInfo
        {
            // Null when no id is stored. A new lookup runs on every read; nothing is cached.
            get
            {
                TimeZoneInfo timezone = null;

                if (!string.IsNullOrEmpty(UserLocalTimezoneId))
                {
                    // FindSystemTimeZoneById throws TimeZoneNotFoundException for an id the host
                    // does not know, and InvalidTimeZoneException for corrupt zone data. Zone ids
                    // differ by platform (Windows names versus IANA names), so a stored id can
                    // resolve on one host and throw on another.
                    timezone = TimeZoneInfo.FindSystemTimeZoneById(UserLocalTimezoneId);
                }

                return timezone;
            }
        }

        /// <summary>
        /// True if the order has an accessioning report, false otherwise.
        /// </summary>
        public bool HasAccessioningReport { get; set; }

        /// <summary>
        /// True if the order has a preliminary report, false otherwise.
        /// </summary>
        public bool HasPrelimReport { get; set; }

        /// <summary>
        /// True if the order has a final report, false otherwise.
        /// </summary>
        public bool HasFinalReport { get; set; }

        /// <summary>
        /// True if the order has other reports, false otherwise.
        /// </summary>
        public bool HasOtherReports { get; set; }

        /// <summary>
        /// True if the order is locked, false otherwise.
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// True if the order has any report, false otherwise.
        /// </summary>
        public bool HasAnyReport
        {
            get
            {
                // Accessioning reports are not counted. An order with only HasAccessioningReport
                // set gives false here.
                return HasPrelimReport || HasFinalReport || HasOtherReports;
            }
        }
        /// <summary>
        /// True if the order has an unread report, false otherwise.
        /// </summary>
        public bool HasUnreadReport { get; set; }

        /// <summary>
        /// True if the order is new, false otherwise.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        /// The identifier of the specimen associated with the order.
        /// </summary>
        public string SpecimenId { get; set; }

        /// <summary>
        /// The type of the specimen associated with the order.
        /// </summary>
        public string SpecimenType { get; set; }

        /// <summary>
        /// The list of types of the specimen associated with the order.
        /// </summary>
        public List<string> SpecimenTypes { get; set; }

        /// <summary>
        /// The other type of the specimen associated with the order, if any.
        /// </summary>
        public string SpecimenTypeOther { get; set; }

        /// <summary>
        /// The raw type of the specimen associated with the order, taking into account the 'other' option.
        /// </summary>
        public String SpecimenTypeRaw
        {
            get
            {
                // Matches "other" in any letter case. A null SpecimenType skips this branch
                // through ?. and comes back as null below. For the "other" type, the free text in
                // SpecimenTypeOther is returned, and it may itself be null.
                if (SpecimenType?.ToLower() == "other")
                {
                    return SpecimenTypeOther;
                }

                return SpecimenType;
            }
        }

        /// <summary>
        /// The condition of the specimen associated with the order.
        /// </summary>
        public string SpecimenCondition { get; set; }

        /// <summary>
        /// A comment associated with the order.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// The list of files attached to the order.
        /// </summary>
        public Dictionary<string, byte[]> AttachedFiles { get; set; }

        /// <summary>
        /// True if the order is billable, false otherwise.
        /// </summary>
        public bool IsBillable { get; set; }

        /// <summary>
        /// Indicates if the order is fatal.
        /// </summary>
        public string IsFatal { get; set; }

        /// <summary>
        /// The date and time when the order was received.
        /// </summary>
        public DateTime? DateReceived { get; set; }

        /// <summary>
        /// The date and time when the order was created.
        /// </summary>
        public DateTime DateCreated
        {
            get
            {
                // Always mirrors CreationDate from the base record. The empty setter lets a
                // serializer assign DateCreated without error, but the value keeps following
                // CreationDate.
                return CreationDate;
            }
            set { }
        }

        /// <summary>
        /// The estimated date and time when the order will be completed.
        /// </summary>
        public DateTime? DateEstimatedCompleteion { get; set; }

        /// <summary>
        /// The date and time when the order was approved.
        /// </summary>
        public DateTime? DateApproved { get; set; }

        /// <summary>
        /// The date and time when the order was canceled.
        /// </summary>
        public DateTime? DateCanceled { get; set; }

        /// <summary>
        /// The date and time when the order encountered an error.
        /// </summary>
        public DateTime? DateErrored { get; set; }

        /// <summary>
        /// The date when the specimen was collected.
        /// </summary>
        public DateTime? DateCollected { get; set; }

        /// <summary>
        /// The time when the specimen was collected.
        /// </summary>
        public DateTime? TimeCollected { get; set; }

        /// <summary>
        /// The date and time when the order was submitted.
        /// </summary>
        public DateTime? DateSubmitted { get; set; }

        /// <summary>
        /// The date and time when the order was completed.
        /// </summary>
        public DateTime? DateCompleted { get; set; }

        /// <summary>
        /// The date and time when the order was sent to the lab.
        /// </summary>
        public DateTime? DateSentToLab { get; set; }

        /// <summary>
        /// The date and time when the order was received by the lab.
        /// </summary>
        public DateTime? DateInProcess { get; set; }

        /// <summary>
        /// The date and time when the symptoms started.
        /// </summary>
        public DateTime? DateOnset { get; set; }

        /// <summary>
        /// The date and time when the rash symptoms started.
        /// </summary>
        public DateTime? DateOnsetRash { get; set; }

        /// <summary>
        /// The date and time when the specimen was frozen it submitted later.
        /// </summary>
        public DateTime? DateFrozen { get; set; }

        /// <summary>
        /// The date at which the specimen was collected.
        /// </summary>
        public DateTime? CollectionDate { get; set; }

        /// <summary>
        /// The collection date for display: CollectionDate is preferred, with DateCollected as the
        /// fallback. Null only when both are null.
        /// </summary>
        public DateTime? CollectionDateDisplay
        {
            get
            {
                if (CollectionDate.HasValue)
                {
                    return CollectionDate;
                }

                return DateCollected;
            }
        }

        /// <summary>
        /// The date and time when the final report was received.
        /// </summary>
        public DateTime? DateFinalReportReceived { get; set; }

        /// <summary>
        /// The date and time when the final report was viewed.
        /// </summary>
        public DateTime? DateFinalReportViewed { get; set; }

        /// <summary>
        /// The date and time when the other report was received.
        /// </summary>
        public DateTime? DateOtherReportReceived { get; set; }

        /// <summary>
        /// The date and time when the other report was viewed.
        /// </summary>
        public DateTime? DateOtherReportViewed { get; set; }

        /// <summary>
        /// The date and time when any report was received.
        /// </summary>
        public DateTime? DateAnyReportReceived
        {
            get
            {
                // The final report date takes precedence, and the other report date is used only
                // when there is no final one. On a nullable value, "is DateTime" is true exactly
                // when it has a value. Null when neither date is set.
                if (DateFinalReportReceived is DateTime)
                    return DateFinalReportReceived;
                if (DateOtherReportReceived is DateTime)
                    return DateOtherReportReceived;
                return null;
            }
        }

        /// <summary>
        /// The date and time when any report was viewed.
        /// </summary>
        public DateTime? DateAnyReportViewed
        {
            get
            {
                // Same precedence as DateAnyReportReceived: the final report's viewed date first,
                // then the other report's.
                if (DateFinalReportViewed is DateTime)
                    return DateFinalReportViewed;
                if (DateOtherReportViewed is DateTime)
                    return DateOtherReportViewed;
                return null;
            }
        }


        /// <summary>
        /// The date and time when the final report is expected.
        /// </summary>
        public DateTime? DateFinalReportExpected
        {
            // The final report is expected 48 hours after DateReceived; for example, received at
            // 09:00 on one day gives 09:00 two days later. AddHours keeps the Kind of DateReceived
            // and adds elapsed hours, with no adjustment for a daylight-saving change in between.
            get
            {
                // Once a final report exists, there is no expected date, whatever DateReceived
                // holds.
                if (HasFinalReport) return null;
                // DateTime.MinValue counts as not received, just like null.
                if (DateReceived is DateTime)
                    if (DateReceived.Value != DateTime.MinValue)
                        return DateReceived.Value.AddHours(48);
                // Null when no usable receipt date is known.
                return null;
            }
        }

        /// <summary>
        /// The date and time when the first dose of the vaccine was administered.
        /// </summary>
        public DateTime? VaccinationDate1 { get; set; }

        /// <summary>
        /// The date and time when the second dose of the vaccine was administered.
        /// </summary>
        public DateTime? VaccinationDate2 { get; set; }

        /// <summary>
        /// The name of the administered vaccine.
        /// </summary>
        public string Vaccine { get; set; }

        /// <summary>
        /// True if the 'Time Collected' field is blank, false otherwise.
        /// </summary>
        public bool HasBlankTimeCollected { get; set; }

        /// <summary>
        /// The trends associated with the order.
        /// </summary>
        public List<object> Trends { get; set; }

        /// <summary>
        /// Indicates if a courier is needed.
        /// </summary>
        public string NeedCourier { get; set; }

        /// <summary>
        /// The date when the courier will pick up the specimen.
        /// </summary>
        public DateTime? CourierPickupDate { get; set; }

        /// <summary>
        /// The external identifier for the order.
        /// </summary>
        public string ExternalId { get; set; }

        /// <summary>
        /// The referral identifier for the order.
        /// </summary>
        public string ReferralId { get; set; }

        /// <summary>
        /// The identifier of the previous lab associated with the order.
        /// </summary>
        public string PreviousLabId { get; set; }

        /// <summary>
        /// The alien number associated with the order.
        /// </summary>
        public string AlienNumber { get; set; }

        /// <summary>
        /// The code for the clinic submitting the order.
        /// </summary>
        public string ClinicCode { get; set; }

        /// <summary>
        /// The lab generated investigation code associated with the order.
        /// </summary>
        public string InvestigationCode { get; set; }

        /// <summary>
        /// The lab generated investigation identifier associated with the order.
        /// </summary>
        public string InvestigationId { get; set; }

        /// <summary>
        /// The accession identifier for the order.
        /// </summary>
        public string LimsAccessionId { get; set; }

        /// <summary>
        /// The list of panels associated with the order.
        /// </summary>
        public IEnumerable<string> PanelList { get; set; }

        /// <summary>
        /// The billing method for the order.
        /// </summary>
        public string BillingMethod { get; set; }

        /// <summary>
        /// The type of the record associated with the order.
        /// </summary>
        public string RecordType { get; set; }

        /// <summary>
        /// Indicates if the order is on hold.
        /// </summary>
        public bool IsHold { get; set; }

        /// <summary>
        /// The user who received the order.
        /// </summary>
        public string ReceivedBy { get; set; }

        /// <summary>
        /// The user who processed the order.
        /// </summary>
        public string ProcessedBy { get; set; }

        /// <summary>
        /// The pending outcome of the order.
        /// </summary>
        public string OutcomePending { get; set; }

        /// <summary>
        /// The outcome of the order.
        /// </summary>
        public string Outcome { get; set; }

        /// <summary>
        /// The current status of the order.
        /// </summary>
        public string DisplayStatus { get; set; }

        /// <summary>
        /// Represents other CNS values.
        /// </summary>
        public string CnsOther { get; set; }

        /// <summary>
        /// The status of the order.
        /// </summary>
        public TestOrderStatus Status { get; set; }

        /// <summary>
        /// The status of the order as a string.
        /// </summary>
        public string StatusString
        {
            get
            {
                // Enum.ToString gives the member name, or the number as text for a value with no
                // named member.
                return Status.ToString();
            }
        }

        /// <summary>
        /// The credit card number associated with the order.
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// The name of the card holder associated with the order.
        /// </summary>
        public string CardHolderName { get; set; }

        /// <summary>
        /// The expiration date of the credit card associated with the order.
        /// </summary>
        public string CardExpireDate { get; set; }

        /// <summary>
        /// The billing address associated with the order.
        /// </summary>
        public string CardBillingAddress { get; set; }

        /// <summary>
        /// The shipping provider associated with the order.
        /// </summary>
        public string ShippingProvider { get; set; }

        /// <summary>
        /// The shipping label associated with the order.
        /// </summary>
        public string ShippingLabel { get; set; }

        /// <summary>
        /// The tracking number associated with the order.
        /// </summary>
        public string TrackingNumber { get; set; }

        /// <summary>
        /// The date the order was shipped.
        /// </summary>
        public DateTime? DateShipped { get; set; }

        /// <summary>
        /// The list of conditions under which the order was shipped.
        /// </summary>
        public List<string> ShippingConditions { get; set; }

        /// <summary>
        /// A comma-separated string of the shipping conditions.
        /// </summary>
        [NoJournal]
        public string ShippingConditionsString
        {
            get
            {
                // A null list and an empty list both give "", so the two cannot be told apart from
                // this string. Null items become empty pieces; for example, ["A", null, "B"] gives
                // "A, , B".
                if (ShippingConditions == null) return "";
                return string.Join(", ", ShippingConditions);
            }
            // The empty setter accepts and drops assigned values. A serializer can write this
            // property without error, and the string is always rebuilt from ShippingConditions.
            set
            {
            }
        }

        /// <summary>
        /// The key of the official associated with the order.
        /// </summary>
        public string OfficialKey { get; set; }

        /// <summary>
        /// Indicates if the official has approved the order.
        /// </summary>
        public string OfficialHasApproved { get; set; }

        /// <summary>
        /// The official's name for display, as "Last, First" when both parts are present.
        /// </summary>
        public string OfficialDisplayName
        {
            get
            {
                // Both parts must be non-empty. Otherwise OfficialName is returned as stored, and
                // it may be null, whereas the other name properties return "".
                if (!string.IsNullOrEmpty(OfficialLastName) && !string.IsNullOrEmpty(OfficialFirstName))
                {
                    return OfficialLastName + ", " + OfficialFirstName;
                }

                return OfficialName;
            }
        }
        /// <summary>
        /// The name of the official associated with the order.
        /// </summary>
        public string OfficialName { get; set; }

        /// <summary>
        /// The last name of the official associated with the order.
        /// </summary>
        public string OfficialLastName { get; set; }

        /// <summary>
        /// The first name of the official associated with the order.
        /// </summary>
        public string OfficialFirstName { get; set; }

        /// <summary>
        /// The date the official approved the order.
        /// </summary>
        public DateTime? OfficialDateOfApproval { get; set; }

        /// <summary>
        /// The phone number of the official associated with the order.
        /// </summary>
        public string OfficialPhone { get; set; }

        /// <summary>
        /// The email address of the official associated with the order.
        /// </summary>
        public string OfficialEmail { get; set; }

        /// <summary>
        /// The fax number of the official associated with the order.
        /// </summary>
        public string OfficialPhoneFax { get; set; }

        /// <summary>
        /// The state of the official associated with the order.
        /// </summary>
        public string OfficialState { get; set; }

        /// <summary>
        /// The facility type of the official associated with the order.
        /// </summary>
        public string OfficialFacilityType { get; set; }

        /// <summary>
        /// The address of the official associated with the order.
        /// </summary>
        public string OfficialAddress { get; set; }

        /// <summary>
        /// The second line of the address of the official associated with the order.
        /// </summary>
        public string OfficialAddressLine2 { get; set; }

        /// <summary>
        /// The city of the official associated with the order.
        /// </summary>
        public string OfficialCity { get; set; }

        /// <summary>
        /// The country of the official associated with the order.
        /// </summary>
        public string OfficialCountry { get; set; }

        /// <summary>
        /// The county of the official associated with the order.
        /// </summary>
        public string OfficialCounty { get; set; }

        /// <summary>
        /// The zip code of the official associated with the order.
        /// </summary>
        public string OfficialZipCode { get; set; }

        /// <summary>
        /// The agency number of the official associated with the order.
        /// </summary>
        public string OfficialAgencyNumber { get; set; }

        /// <summary>
        /// The CLIA number of the official associated with the order.
        /// </summary>
        public string OfficialCliaNumber { get; set; }

        /// <summary>
        /// The department of the official associated with the order.
        /// </summary>
        public string OfficialDepartment { get; set; }

        /// <summary>
        /// The Title of the official associated with the order.
        /// </summary>
        public string OfficialTitle { get; set; }

        /// <summary>
        /// The program of the official associated with the order.
        /// </summary>
        public string OfficialProgram { get; set; }

        /// <summary>
        /// The HAI coordinator ID of the official associated with the order.
        /// </summary>
        public string OfficialHAICoordinatorID { get; set; }

        /// <summary>
        /// The state code of the official associated with the order.
        /// </summary>
        public string OfficialStateCode { get; set; }

        /// <summary>
        /// The county code of the official associated with the order.
        /// </summary>
        public string OfficialCountyCode { get; set; }

        /// <summary>
        /// The carbapenemase resistance gene (CRE) associated with the order.
        /// </summary>
        public List<string> CarbapenemaseResistanceGene { get; set; }

        /// <summary>
        /// A comma-separated string of the carbapenemase resistance genes (CRE) associated with the order.
        /// </summary>
        [NoJournal]
        public string CarbapenemaseResistanceGeneString
        {
            get
            {
                // Same rules as ShippingConditionsString: null or empty gives "", and the setter
                // drops assigned values.
                if (CarbapenemaseResistanceGene == null) return "";
                return string.Join(", ", CarbapenemaseResistanceGene);
            }
            set
            {
            }
        }

        /// <summary>
        /// The other carbapenemase resistance gene (CRE) associated with the order.
        /// </summary>
        public string CarbapenemaseResistanceGeneOther { get; set; }

        /// <summary>
        /// The list of gene species associated with the order.
        /// </summary>
        public List<string> GeneSpecies { get; set; }

        /// <summary>
        /// A comma-separated string of the gene species associated with the order.
        /// </summary>
        [NoJournal]
        public string GeneSpeciesString
        {
            get
            {
                // Same rules as ShippingConditionsString: null or empty gives "", and the setter
                // drops assigned values.
                if (GeneSpecies == null) return "";
                return string.Join(", ", GeneSpecies);
            }
            set
            {
            }
        }

        /// <summary>
        /// The other gene species associated with the order.
        /// </summary>
        public string GeneSpeciesOther { get; set; }

        /// <summary>
        /// The reason the order was screened.
        /// </summary>
        public string ScreeningReason { get; set; }

        /// <summary>
        /// The other reason the order was screened, if any.
        /// </summary>
        public string ScreeningReasonOther { get; set; }

        /// <summary>
        /// The list of ICD codes associated with the order.
        /// </summary>
        public IEnumerable<string> IcdCodes { get; set; }

        /// <summary>
        /// A comma-separated string of the ICD codes associated with the order.
        /// </summary>
        [NoJournal]
        public string IcdCodesString
        {
            get
            {
                // Same rules as ShippingConditionsString, applied to the IcdCodes sequence.
                if (IcdCodes == null) return "";
                return string.Join(", ", IcdCodes);
            }
            set
            {
            }
        }

        /// <summary>
        /// The list of ICD code names associated with the order.
        /// </summary>
        public IEnumerable<string> IcdCodesNames { get; set; }

        /// <summary>
        /// The symptoms associated with the order.
        /// </summary>
        public string Symptoms { get; set; }

        /// <summary>
        /// The risk associated with the order.
        /// </summary>
        public string Risk { get; set; }

        /// <summary>
        /// The drugs associated with the order.
        /// </summary>
        public IEnumerable<string> Drugs { get; set; }

        /// <summary>
        /// The analytes associated with the order.
        /// </summary>
        public IEnumerable<AnalyteInfo> Analytes { get; set; }

        /// <summary>
        /// A comma-separated string of the tests associated with the order.
        /// </summary>
        [NoJournal]
        public string TestsString
        {
            get
            {
                if (Tests == null) return "";
                // Tests holds objects, so each entry is written with its own ToString, and a null
                // entry becomes an empty piece. Distinct uses default equality: strings compare by
                // value, while other reference types compare by reference unless they override
                // Equals. Example: ["A", "B", "A"] gives "A, B".
                return string.Join(", ", Tests.Distinct());
            }
            set
            {
            }
        }

        /// <summary>
        /// The tests associated with the order.
        /// </summary>
        public IEnumerable<object> Tests { get; set; }

        /// <summary>
        /// The tests that validate the order.
        /// </summary>
        public IEnumerable<object> ValidityTests { get; set; }

        /// <summary>
        /// The selected tests associated with the order.
        /// </summary>
        public List<TestInfo> TestsSelected { get; set; } = new List<TestInfo>();

        /// <summary>
        /// The selected validity tests associated with the order.
        /// </summary>
        public List<TestInfo> ValidityTestsSelected { get; set; } = new List<TestInfo>();

        /// <summary>
        /// A semi-colon separated string of the names of the selected tests associated with the order.
        /// </summary>
        public string SelectedTestNames
        {
            get
            {
                var names = new List<string>();

                // TestsSelected starts as an empty list, but its public setter accepts null. It
                // must hold a list when this getter runs, because foreach over null throws
                // NullReferenceException. A test with a null Name adds an empty piece.
                foreach (var test in TestsSelected)
                {
                    names.Add(test.Name);
                }

                // Separated by "; ", unlike the ", " used by the other combined strings.
                return string.Join("; ", names.ToArray());
            }
        }

        /// <summary>
        /// The list of cancelled tests associated with the order.
        /// </summary>
        public List<string> CancelledTests { get; set; }

        /// <summary>
        /// A comma-separated string of the cancelled tests associated with the order.
        /// </summary>
        [NoJournal]
        public string CancelledTestsString
        {
            get
            {
                // Same rules as ShippingConditionsString: null or empty gives "", and the setter
                // drops assigned values.
                if (CancelledTests == null) return "";
                return string.Join(", ", CancelledTests);
            }
            set
            {
            }
        }

        /// <summary>
        /// The list of results associated with the order.
        /// </summary>
        public List<ResultInfo> Results { get; set; }

        /// <summary>
        /// Indicates any CDC special information associated with the order.
        /// </summary>
        public string CdcSpecial { get; set; }

        /// <summary>
        /// An outbreak code associated with the order.
        /// </summary>
        public string OutbreakCode { get; set; }

        /// <summary>
        /// Indicates if the patient has been reported to be recently sampled.
        /// </summary>
        public string HasPatientRecentlyBeenSampled { get; set; }

        /// <summary>
        /// Indicates if the patient has legal ties.
        /// </summary>
        public string HasLegalTies { get; set; }

        /// <summary>
        /// The full name of the coordinator associated with the order.
        /// </summary>
        public string CoordinatorName
        {
            get
            {
                // Returns "" only when both parts are empty. With only one part present the comma
                // still appears: a last name alone gives "Last, " and a first name alone gives ",
                // First".
                if (string.IsNullOrEmpty(CoordinatorLastName) && string.IsNullOrEmpty(CoordinatorFirstName))
                {
                    return "";
                }
                return CoordinatorLastName + ", " + CoordinatorFirstName;
            }
        }

        /// <summary>
        /// The last name of the coordinator associated with the order.
        /// </summary>
        public string CoordinatorLastName { get; set; }

        /// <summary>
        /// The first name of the coordinator associated with the order.
        /// </summary>
        public string CoordinatorFirstName { get; set; }

        /// <summary>
        /// The title of the coordinator associated with the order.
        /// </summary>
        public string CoordinatorTitle { get; set; }

        /// <summary>
        /// The full name of the provider associated with the order.
        /// </summary>
        public string ProviderName
        {
            get
            {
                // Same rule as CoordinatorName: "" only when both parts are empty, otherwise
                // "Last, First" with the comma always present.
                if (string.IsNullOrEmpty(ProviderLastName) && string.IsNullOrEmpty(ProviderFirstName))
                {
                    return "";
                }
                return ProviderLastName + ", " + ProviderFirstName;
            }
        }

        /// <summary>
        /// The last name of the provider associated with the order.
        /// </summary>
        public string ProviderLastName { get; set; }

        /// <summary>
        /// The first name of the provider associated with the order.
        /// </summary>
        public string ProviderFirstName { get; set; }

        /// <summary>
        /// The phone number of the provider associated with the order.
        /// </summary>
        public string ProviderPhoneMain { get; set; }

        /// <summary>
        /// The fax number of the provider associated with the order.
        /// </summary>
        public string ProviderPhoneFax { get; set; }

        /// <summary>
        /// The address of the provider associated with the order.
        /// </summary>
        public string ProviderAddress { get; set; }

        /// <summary>
        /// The state of the provider associated with the order.
        /// </summary>
        public string ProviderState { get; set; }

        /// <summary>
        /// The county of the provider associated with the order.
        /// </summary>
        public string ProviderCounty { get; set; }

        /// <summary>
        /// The city of the provider associated with the order.
        /// </summary>
        public string ProviderCity { get; set; }

        /// <summary>
        /// The zip code of the provider associated with the order.
        /// </summary>
        public string ProviderZipCode { get; set; }

        /// <summary>
        /// Indicates if the patient has previous results.
        /// </summary>
        public string PreviousResults { get; set; }

        /// <summary>
        /// The isolate ID associated with the order.
        /// </summary>
        public string IsolateId { get; set; }

        /// <summary>
        /// Indicates if the patient has been around a confirmed case.
        /// </summary>
        public string HasBeenAroundConfirmedCase { get; set; }

        /// <summary>
        /// The initials of the physician who ordered the tests.
        /// </summary>
        public string OrderingPhysicianInitials { get; set; }

        /// <summary>
        /// The temperature of the specimen.
        /// </summary>
        public string SpecimenTemperature { get; set; }

        /// <summary>
        /// Any special requirements for the request.
        /// </summary>
        public string RequestSpecialRequirements { get; set; }

        /// <summary>
        /// The name of the custom test profile associated with the order.
        /// </summary>
        public string CustomTestProfileName { get; set; }

        /// <summary>
        /// The materials submitted with the order.
        /// </summary>
        public List<string> MaterialSubmitted { get; set; }

        /// <summary>
        /// A comma-separated string of the materials submitted with the order.
        /// </summary>
        [NoJournal]
        public string MaterialSubmittedString
        {
            get
            {
                // Same rules as ShippingConditionsString: null or empty gives "", and the setter
                // drops assigned values.
                if (MaterialSubmitted == null) return "";
                return string.Join(", ", MaterialSubmitted);
            }
            set
            {
            }
        }

        /// <summary>
        /// The other materials submitted with the order.
        /// </summary>
        public string MaterialSubmittedOther { get; set; }

        /// <summary>
        /// The list of material type modifiers associated with the order.
        /// </summary>
        public List<string> MaterialTypeModifier { get; set; }

        /// <summary>
        /// A comma-separated string of the material type modifiers associated with the order.
        /// </summary>
        [NoJournal]
        public string MaterialTypeModifierString
        {
            get
            {
                // Same rules as ShippingConditionsString: null or empty gives "", and the setter
                // drops assigned values.
                if (MaterialTypeModifier == null) return "";
                return string.Join(", ", MaterialTypeModifier);
            }
            set
            {
            }
        }

        /// <summary>
        /// The other material type modifiers associated with the order.
        /// </summary>
        public string MaterialTypeModifierOther { get; set; }

        /// <summary>
        /// The clinical history associated with the order.
        /// </summary>
        public string ClinicalHistory { get; set; }

        /// <summary>
        /// The reason the order was cancelled.
        /// </summary>
        public string ReasonForCancellation { get; set; }

        /// <summary>
        /// The user who cancelled the order.
        /// </summary>
        public string CanceledBy { get; set; }

        /// <summary>
        /// The source(s) of the specimen.
        /// </summary>
        public List<string> SpecimenSource { get; set; }


        /// <summary>
        /// A comma-separated string of the specimen sources.
        /// </summary>
        public string SpecimenSourceString
        {
            get
            {
                // Same rules as ShippingConditionsString; string.Empty and "" are the same value.
                if (SpecimenSource == null) return string.Empty;
                return string.Join(", ", SpecimenSource);
            }
            set
            {

            }
        }
        /// <summary>
        /// The site(s) of the specimen source.
        /// </summary>
        public List<string> SpecimenSourceSite { get; set; }

        /// <summary>
        /// A comma-separated string of the specimen source sites.
        /// </summary>
        [NoJournal]
        public string SpecimenSourceSiteString
        {
            get
            {
                // Same rules as ShippingConditionsString: null or empty gives "", and the setter
                // drops assigned values.
                if (SpecimenSourceSite == null) return "";
                return string.Join(", ", SpecimenSourceSite);
            }
            set
            {
            }
        }



        /// <summary>
        /// The text associated with the specimen source.
        /// </summary>
        public List<string> SpecimenSourceText { get; set; }


        /// <summary>
        /// Other specimen sources.
        /// </summary>
        public string SpecimenSourceOther { get; set; }

        /// <summary>
        /// The GoCarb specimen identifier associated with the order.
        /// </summary>
        public string GCSpecID
        {
            get
            {
                // Joins the first source site and InvestigationCode with "-"; for example, site
                // "S1" and code "123" give "S1-123". Sites after the first are ignored. With no
                // sites, the code alone is returned, and it may be null. A site with a null code
                // gives "S1-". The setter drops assigned values.
                if (SpecimenSourceSite != null && SpecimenSourceSite.Any())
                {
                    return SpecimenSourceSite[0] + "-" + InvestigationCode;
                }
                return InvestigationCode;
            }
            set
            {
            }
        }

        /// <summary>
        /// The method used to identify the TB complex (MTBC) for the order.
        /// </summary>
        public string TBCIdentificationMethod { get; set; }

        /// <summary>
        /// Other methods used to identify the TB complex (MTBC) for the order.
        /// </summary>
        public string TBCIdentificationMethodOther { get; set; }

        /// <summary>
        /// Indicates any resistance to Rifampin (RIF) associated with the order.
        /// </summary>
        public string RIFResistance { get; set; }

        /// <summary>
        /// Indicates if the pathogenesis susceptibility test has been performed previously.
        /// </summary>
        public string DSTPerformed { get; set; }

        /// <summary>
        /// The reasons for screening associated with the order.
        /// </summary>
        public List<string> ScreeningReasons { get; set; }

        /// <summary>
        /// A comma-separated string of the screening reasons associated with the order.
        /// </summary>
        [NoJournal]
        public string ScreeningReasonsString
        {
            get
            {
                // Same rules as ShippingConditionsString: null or empty gives "", and the setter
                // drops assigned values.
                if (ScreeningReasons == null) return "";
                return string.Join(", ", ScreeningReasons);
            }
            set
            {
            }
        }

        /// <summary>
        /// The test method for pathogenesis susceptibility associated with the order.
        /// </summary>
        public string DSTMethod { get; set; }

        /// <summary>
        /// The tests requested in the order.
        /// </summary>
        public List<string> TestsRequested { get; set; }

        /// <summary>
        /// A comma-separated string of the tests requested in the order.
        /// </summary>
        [NoJournal]
        public string TestsRequestedString
        {
            get
            {
                // Same rules as ShippingConditionsString: null or empty gives "", and the setter
                // drops assigned values.
                if (TestsRequested == null) return "";
                return string.Join(", ", TestsRequested);
            }
            set
            {
            }
        }

        /// <summary>
        /// A comma-separated string of all the tests associated with the order.
        /// </summary>
        [NoJournal]
        public string TestsAllString
        {
            // Joins Tests and then TestsRequested with ", "; for example, Tests ["A", "B"] and
            // TestsRequested ["C"] give "A, B, C". Unlike TestsString there is no Distinct, so a
            // test found in both lists appears twice. Null or empty lists add nothing, and when
            // both are empty the result is "". The empty setter drops assigned values.
            get
            {
                var tests = "";

                if (Tests != null && Tests.Any())
                {
                    tests += string.Join(", ", Tests);

                    // When both lists have items, the requested tests are appended and the result
                    // is returned at once. The block below therefore runs only when at least one
                    // list contributed nothing above.
                    if (TestsRequested != null && TestsRequested.Any())
                    {
                        tests += ", " + string.Join(", ", TestsRequested);
                        return tests;
                    }
                }

                // Reached with requested tests only when Tests was null or empty.
                if (TestsRequested != null && TestsRequested.Any())
                {
                    if (!string.IsNullOrEmpty(tests))
                    {
                        tests += ", ";
                    }

                    tests += string.Join(", ", TestsRequested);
                    return tests;
                }

                // Only Tests had items, or neither list did.
                return tests;
            }
            set
            {

            }
        }

        /// <summary>
        /// The report of a verified case of tuberculosis.
        /// </summary>
        public string ReportOfVerifiedCaseOfTuberculosis { get; set; }

        /// <summary>
        /// The material that has also been approved.
        /// </summary>
        public string MaterialApproved { get; set; }

        /// <summary>
        /// Indicates a suspected disease.
        /// </summary>
        public string SuspectedDisease { get; set; }

        /// <summary>
        /// The travel history of the individual.
        /// </summary>
        public string TravelHistory { get; set; }

        /// <summary>
        /// Indicates if the Mycobacterium Tuberculosis Complex has been identified.
        /// </summary>
        public string HasMTBCBeenIdentified { get; set; }

        /// <summary>
        /// Indicates if pathogen susceptibility tests have been performed previously.
        /// </summary>
        public string HasPSQBeenPerformedPreviously { get; set; }

        /// <summary>
        /// The last date of collection of the specimen.
        /// </summary>
        public DateTime? PreviousDateCollection { get; set; }

        /// <summary>
        /// The reason for the second test.
        /// </summary>
        public string ReasonOfSecondTest { get; set; }

        /// <summary>
        /// Descriptions of the patient's case.
        /// </summary>
        public string PatientType { get; set; }

        /// <summary>
        /// Indicates if the patient has recently been tested positive for Carbapenem-Resistant Enterobacteriaceae (CRE).
        /// </summary>
        public string HasPatientRecentlyBeenTestedPositiveCRE { get; set; }

        /// <summary>
        /// Indicates if the patient has recently been tested positive for Candida.
        /// </summary>
        public string HasPatientRecentlyBeenTestedPositiveCandida { get; set; }

        /// <summary>
        /// True if the order is flagged for Epi review, false otherwise.
        /// </summary>
        public bool IsFlaggedForEpiReview { get; set; }

        /// <summary>
        /// A unique identification number that represents an EPI program.
        /// </summary>
        public string EpiProgramKey { get; set; }

        /// <summary>
        /// The name of the Epi program.
        /// </summary>
        public string EpiProgramName { get; set; }

        /// <summary>
        /// The priority of the order.
        /// </summary>
        public string Priority { get; set; }

        /// <summary>
        /// The status of the Epi review.
        /// </summary>
        public EpiReviewStatus EpiReviewStatus { get; set; }

        /// <summary>
        /// The status of the Epi review as a string.
        /// </summary>
        public string EpiReviewStatusString
        {
            get { return EpiReviewStatus.EnumToString(); }
        }

        /// <summary>
        /// The name of the order review.
        /// </summary>
        public string ReviewName { get; set; }

        /// <summary>
        /// The unique identification number of the order review.
        /// </summary>
        public string ReviewKey { get; set; }

        /// <summary>
        /// A list of EPI review questions from one EPI review.  
        /// The maximum number of EPI review questions is 35.
        /// </summary>
        public List<EpiQuestionInfo> EpiQuestions { get; set; }

        /// <summary>
        /// The results of the order.
        /// </summary>
        public IEnumerable<TestOrderResultInfo> OrderResults { get; set; } = new List<TestOrderResultInfo>();

        /// <summary>
        /// The date and time when the order was reviewed.
        /// </summary>
        public DateTime? DateOrderReviewed { get; set; }

        /// <summary>
        /// The date and time when the order was approved.
        /// </summary>
        public DateTime? DateOrderApproved { get; set; }

        /// <summary>
        /// The date and time when the order was rejected.
        /// </summary>
        public DateTime? DateOrderRejected { get; set; }

        /// <summary>
        /// The date and time when the first test was performed.
        /// </summary>
        public DateTime? DatePerformed1 { get; set; }

        /// <summary>
        /// The date and time when the second test was performed.
        /// </summary>
        public DateTime? DatePerformed2 { get; set; }

        /// <summary>
        /// The date and time when the third test was performed.
        /// </summary>
        public DateTime? DatePerformed3 { get; set; }

        /// <summary>
        /// The date and time when the fourth test was performed.
        /// </summary>
        public DateTime? DatePerformed4 { get; set; }

        /// <summary>
        /// The date and time when the fifth test was performed.
        /// </summary>
        public DateTime? DatePerformed5 { get; set; }

        /// <summary>
        /// The answer to the first question in the EPI review.
        /// </summary>
        public string Question1
        {
            // Question1 to Question35 each pass a zero-based position, one less than the number in
            // the property name. Answers come only from EpiQuestions. The empty setters accept and
            // drop assigned values, so a serializer can write these properties without error and
            // without changing the answer. There are 35 fixed properties, matching the maximum
            // given on EpiQuestions; a question numbered above 35 has no property.
            get { return GetQuestionAnswer(0); }
            // Assigning here has no effect; to change the answer, change the matching entry in
            // EpiQuestions.
            set { }
        }

        /// <summary>
        /// The answer to the second question in the EPI review.
        /// </summary>
        public string Question2
        {
            get { return GetQuestionAnswer(1); }
            set { }
        }

        /// <summary>
        /// The answer to the third question in the EPI review.
        /// </summary>
        public string Question3
        {
            get { return GetQuestionAnswer(2); }
            set { }
        }

        /// <summary>
        /// The answer to the fourth question in the EPI review.
        /// </summary>
        public string Question4
        {
            get { return GetQuestionAnswer(3); }
            set { }
        }

        /// <summary>
        /// The answer to the fifth question in the EPI review.
        /// </summary>
        public string Question5
        {
            get { return GetQuestionAnswer(4); }
            set { }
        }

        /// <summary>
        /// The answer to the sixth question in the EPI review.
        /// </summary>
        public string Question6
        {
            get { return GetQuestionAnswer(5); }
            set { }
        }

        /// <summary>
        /// The answer to the seventh question in the EPI review.
        /// </summary>
        public string Question7
        {
            get { return GetQuestionAnswer(6); }
            set { }
        }

        /// <summary>
        /// The answer to the eighth question in the EPI review.
        /// </summary>
        public string Question8
        {
            get { return GetQuestionAnswer(7); }
            set { }
        }

        /// <summary>
        /// The answer to the ninth question in the EPI review.
        /// </summary>
        public string Question9
        {
            get { return GetQuestionAnswer(8); }
            set { }
        }

        /// <summary>
        /// The answer to the tenth question in the EPI review.
        /// </summary>
        public string Question10
        {
            get { return GetQuestionAnswer(9); }
            set { }
        }

        /// <summary>
        /// The answer to the eleventh question in the EPI review.
        /// </summary>
        public string Question11
        {
            get { return GetQuestionAnswer(10); }
            set { }
        }

        /// <summary>
        /// The answer to the twelfth question in the EPI review.
        /// </summary>
        public string Question12
        {
            get { return GetQuestionAnswer(11); }
            set { }
        }

        /// <summary>
        /// The answer to the thirteenth question in the EPI review.
        /// </summary>
        public string Question13
        {
            get { return GetQuestionAnswer(12); }
            set { }
        }

        /// <summary>
        /// The answer to the fourteenth question in the EPI review.
        /// </summary>
        public string Question14
        {
            get { return GetQuestionAnswer(13); }
            set { }
        }

        /// <summary>
        /// The answer to the fifteenth question in the EPI review.
        /// </summary>
        public string Question15
        {
            get { return GetQuestionAnswer(14); }
            set { }
        }

        /// <summary>
        /// The answer to the sixteenth question in the EPI review.
        /// </summary>
        public string Question16
        {
            get { return GetQuestionAnswer(15); }
            set { }
        }

        /// <summary>
        /// The answer to the seventeenth question in the EPI review.
        /// </summary>
        public string Question17
        {
            get { return GetQuestionAnswer(16); }
            set { }
        }

        /// <summary>
        /// The answer to the eighteenth question in the EPI review.
        /// </summary>
        public string Question18
        {
            get { return GetQuestionAnswer(17); }
            set { }
        }

        /// <summary>
        /// The answer to the nineteenth question in the EPI review.
        /// </summary>
        public string Question19
        {
            get { return GetQuestionAnswer(18); }
            set { }
        }

        /// <summary>
        /// The answer to the twentieth question in the EPI review.
        /// </summary>
        public string Question20
        {
            get { return GetQuestionAnswer(19); }
            set { }
        }

        /// <summary>
        /// The answer to the twenty-first question in the EPI review.
        /// </summary>
        public string Question21
        {
            get { return GetQuestionAnswer(20); }
            set { }
        }

        /// <summary>
        /// The answer to the twenty-second question in the EPI review.
        /// </summary>
        public string Question22
        {
            get { return GetQuestionAnswer(21); }
            set { }
        }

        /// <summary>
        /// The answer to the twenty-third question in the EPI review.
        /// </summary>
        public string Question23
        {
            get { return GetQuestionAnswer(22); }
            set { }
        }

        /// <summary>
        /// The answer to the twenty-fourth question in the EPI review.
        /// </summary>
        public string Question24
        {
            get { return GetQuestionAnswer(23); }
            set { }
        }

        /// <summary>
        /// The answer to the twenty-fifth question in the EPI review.
        /// </summary>
        public string Question25
        {
            get { return GetQuestionAnswer(24); }
            set { }
        }

        /// <summary>
        /// The answer to the twenty-sixth question in the EPI review.
        /// </summary>
        public string Question26
        {
            get { return GetQuestionAnswer(25); }
            set { }
        }

        /// <summary>
        /// The answer to the twenty-seventh question in the EPI review.
        /// </summary>
        public string Question27
        {
            get { return GetQuestionAnswer(26); }
            set { }
        }

        /// <summary>
        /// The answer to the twenty-eighth question in the EPI review.
        /// </summary>
        public string Question28
        {
            get { return GetQuestionAnswer(27); }
            set { }
        }

        /// <summary>
        /// The answer to the twenty-ninth question in the EPI review.
        /// </summary>
        public string Question29
        {
            get { return GetQuestionAnswer(28); }
            set { }
        }

        /// <summary>
        /// The answer to the thirtieth question in the EPI review.
        /// </summary>
        public string Question30
        {
            get { return GetQuestionAnswer(29); }
            set { }
        }

        /// <summary>
        /// The answer to the thirty-first question in the EPI review.
        /// </summary>
        public string Question31
        {
            get { return GetQuestionAnswer(30); }
            set { }
        }

        /// <summary>
        /// The answer to the thirty-second question in the EPI review.
        /// </summary>
        public string Question32
        {
            get { return GetQuestionAnswer(31); }
            set { }
        }

        /// <summary>
        /// The answer to the thirty-third question in the EPI review.
        /// </summary>
        public string Question33
        {
            get { return GetQuestionAnswer(32); }
            set { }
        }

        /// <summary>
        /// The answer to the thirty-fourth question in the EPI review.
        /// </summary>
        public string Question34
        {
            get { return GetQuestionAnswer(33); }
            set { }
        }

        /// <summary>
        /// The answer to the thirty-fifth question in the EPI review.
        /// </summary>
        public string Question35
        {
            // The last fixed slot: position 34 is the 35th question, matched on Index 35.
            get { return GetQuestionAnswer(34); }
            set { }
        }

        /// <summary>
        /// The last name (surname) of the person who created the order.
        /// </summary>
        public string CreatedByLastName { get; set; }

        /// <summary>
        /// The first name of the person who created the order.
        /// </summary>
        public string CreatedByFirstName { get; set; }

        /// <summary>
        /// The job title of the person who created the order.
        /// </summary>
        public string CreatedByTitle { get; set; }

        /// <summary>
        /// The email address of the person who created the order.
        /// </summary>
        public string CreatedByEmail { get; set; }

        /// <summary>
        /// The main phone number of the person who created the order.
        /// </summary>
        public string CreatedByPhoneMain { get; set; }

        /// <summary>
        /// The unique identification number that represents the facility associated with the person who created the order.
        /// </summary>
        public string CreatedByFacilityKey { get; set; }

        /// <summary>
        /// The name of the lab employee who collected the specimen.
        /// </summary>
        public string CollectorName
        {
            get
            {
                // Same rule as CoordinatorName: "" only when both parts are empty, otherwise
                // "Last, First" with the comma always present.
                if (string.IsNullOrEmpty(CollectorLastName) && string.IsNullOrEmpty(CollectorFirstName))
                {
                    return "";
                }

                return CollectorLastName + ", " + CollectorFirstName;
            }
        }

        /// <summary>
        /// The last name (surname) of the lab employee who collected the specimen.
        /// </summary>
        public string CollectorLastName { get; set; }

        /// <summary>
        /// The first (given) name of the lab employee who collected the specimen.
        /// </summary>
        public string CollectorFirstName { get; set; }

        /// <summary>
        /// The telephone number of the lab where the specimens were collected.
        /// </summary>
        public string CollectorPhone { get; set; }

        /// <summary>
        /// The email address of the lab employee who collected the specimen.
        /// </summary>
        public string CollectorEmail { get; set; }

        /// <summary>
        /// The employer’s address where the specimens were collected.
        /// </summary>
        public string CollectorAddress { get; set; }

        /// <summary>
        /// The city part of the employer’s address where the specimens were collected.
        /// </summary>
        public string CollectorCity { get; set; }

        /// <summary>
        ///  The state part of the employer’s address where the specimens were collected.
        /// </summary>
        public string CollectorState { get; set; }

        /// <summary>
        /// The zip code of the lab where the specimens were collected.
        /// </summary>
        public string CollectorZipCode { get; set; }

        /// <summary>
        /// A unique ID representing the secondary identifier of the patient (a parent or a guardian).
        /// </summary>
        public string SecondaryPatientKey { get; set; }

        /// <summary>
        /// A unique ID representing the patient on the order.
        /// </summary>
        public string PatientKey { get; set; }

        /// <summary>
        /// A unique ID representing the patient on the order as it appears in the laboratory system.
        /// </summary>
        public string PatientLimsKey { get; set; }

        /// <summary>
        /// The health record number (MRN) of the patient.
        /// </summary>
        public string PatientMrn { get; set; }

        /// <summary>
        /// The Medicaid ID number of the primary patient on the order.
        /// </summary>
        public string PatientMedicaidNumber { get; set; }

        /// <summary>
        /// The status of the marriage of the patient on the order.
        /// </summary>
        public string PatientMaritalStatus { get; set; }

        /// <summary>
        /// The other status of the marriage of the patient who is on the order.
        /// </summary>
        public string PatientMaritalStatusOther { get; set; }

        /// <summary>
        /// The type of job that the patient has.
        /// </summary>
        public string PatientOccupation { get; set; }

        /// <summary>
        /// The estimated date of the birth of the patient's child if the patient is pregnant.
        /// </summary>
        public DateTime? PatientEstimatedDueDate { get; set; }

        /// <summary>
        /// The main telephone number of the patient.
        /// </summary>
        public string PatientPhoneMain { get; set; }

        /// <summary>
        /// The place of work phone number of the patient.
        /// </summary>
        public string PatientPhoneWork { get; set; }

        /// <summary>
        /// The secondary phone number of the patient.
        /// </summary>
        public string PatientPhoneSecondary { get; set; }

        /// <summary>
        /// The fax number of the patient.
        /// </summary>
        public string PatientPhoneFax { get; set; }

        /// <summary>
        /// The email address to which the lab sends electronic results for this patient.
        /// This email is only present if the email reporting method was chosen for receiving lab results.
        /// </summary>
        public string PatientEmail { get; set; }

        /// <summary>
        /// The patient's gender. A value of 0 represents 'male' and a value of 1 represents 'Female'.
        /// A value of NULL means that the gender is unknown or that the field was omitted when the order was submitted.
        /// </summary>
        public string PatientGender { get; set; }

        /// <summary>
        /// The patient's race.
        /// </summary>
        public string PatientRace { get; set; }

        /// <summary>
        /// The patient's religion.
        /// </summary>
        public string PatientReligion { get; set; }

        /// <summary>
        /// The patient's race.
        /// </summary>
        public List<string> PatientRaces { get; set; }

        /// <summary>
        /// A comma-separated string of the patient's races.
        /// </summary>
        [NoJournal]
        public string PatientRacesString
        {
            get
            {
                // Same rules as ShippingConditionsString: null or empty gives "", and the setter
                // drops assigned values.
                if (PatientRaces == null) return "";
                return string.Join(", ", PatientRaces);
            }
            set
            {
            }
        }

        /// <summary>
        /// The 'other' race.
        /// </summary>
        public string PatientRaceOther { get; set; }

        /// <summary>
        /// The 'other' race.
        /// </summary>
        public string PatientRaceOther2 { get; set; }

        /// <summary>
        /// The 'other' race.
        /// </summary>
        public string PatientRaceOther3 { get; set; }

        /// <summary>
        /// The patient's ethnicity. Usually 1 for Hispanic and 2 for non-Hispanic.
        /// </summary>
        public string PatientEthnicity { get; set; }

        /// <summary>
        /// The patient's 'other' gender.
        /// </summary>
        public string PatientGenderOther { get; set; }

        /// <summary>
        /// A value of 'true' means that the patient is pregnant. A value of 'false' means that the patient is either not pregnant or that the patient's pregnancy status is unknown.
        /// </summary>
        public string PatientPregnant { get; set; }

        /// <summary>
        /// The patient’s Social Security number. Only for infectious disease orders.
        /// </summary>
        public string PatientSocialSecurityNumber { get; set; }

        /// <summary>
        /// The patient's last name.
        /// </summary>
        public string PatientLastName { get; set; }

        /// <summary>
        /// The patient's first name.
        /// </summary>
        public string PatientFirstName { get; set; }

        /// <summary>
        /// The patient's middle name.
        /// </summary>
        public string PatientMiddleName { get; set; }

        /// <summary>
        /// Indicates if the patient is deceased. A value of 1 represents Dead and a value of 0 represents Alive. A null value represents Unknown.
        /// </summary>
        public string PatientIsDeceased { get; set; }

        /// <summary>
        /// The patient's date of birth.
        /// </summary>
        public string PatientDateOfBirth { get; set; }

        /// <summary>
        /// The patient's date of death.
        /// </summary>
        public string PatientDateOfDeath { get; set; }

        /// <summary>
        /// The patient's address.
        /// </summary>
        public string PatientAddress { get; set; }

        /// <summary>
        /// The second part of the patient's address.
        /// </summary>
        public string PatientAddressLine2 { get; set; }

        /// <summary>
        /// The part of the patient's address that specifies the city.
        /// </summary>
        public string PatientCity { get; set; }

        /// <summary>
        /// The part of the patient's address that specifies the county.
        /// </summary>
        public string PatientCounty { get; set; }

        /// <summary>
        /// The part of the patient's address that specifies the country.
        /// </summary>
        public string PatientCountry { get; set; }

        /// <summary>
        /// The part of the patient's address that specifies the state.
        /// </summary>
        public string PatientState { get; set; }

        /// <summary>
        /// The part of the patient address that specifies the zipcode.
        /// </summary>
        public string PatientZipCode { get; set; }

        /// <summary>
        /// The patient's external Id.
        /// </summary>
        public string PatientExternalPid { get; set; }

        /// <summary>
        /// The patient's recent travel history.  Usually a yes/no response, but may include text details.
        /// </summary>
        public string PatientRecentTravelHistory { get; set; }

        /// <summary>
        /// Determines if the patient is exhibiting symptoms of a disease.  Usually a yes/no response, but may include text details.
        /// </summary>
        public string PatientSuspectedDisease { get; set; }

        /// <summary>
        /// The patient's weight.
        /// </summary>
        public string PatientWeight { get; set; }

        /// <summary>
        /// The patient's height.
        /// </summary>
        public string PatientHeight { get; set; }

        /// <summary>
        /// The full name of the patient.
        /// </summary>
        public string PatientName
        {
            get
            {
                // "" only when both last and first names are empty. The comma rule for a single
                // missing part matches CoordinatorName.
                if (string.IsNullOrEmpty(PatientLastName) && string.IsNullOrEmpty(PatientFirstName))
                {
                    return "";
                }

                // The middle name is appended after a space only when present, giving "Last, First
                // Middle" or "Last, First".
                return PatientLastName + ", " + PatientFirstName + (string.IsNullOrEmpty(PatientMiddleName) ? "" : (" " + PatientMiddleName));
            }
        }

        /// <summary>
        /// The age of the patient (based on date of birth).
        /// </summary>
        [NoJournal]
        public string PatientAge
        {
            // Returns only the number part of the age. PatientAgeUnits gives the matching unit
            // word and PatientAgeFormatted gives both together. The three getters repeat the same
            // calculation line for line. Any change to a threshold or to the order of the branches
            // must be made in all three, or the number and the unit can disagree.
            get
            {
                // An empty or null date of birth gives the text "-1", not null or an exception.
                // The same "-1" comes back when the birth date is not before the reference date.
                if (string.IsNullOrEmpty(PatientDateOfBirth))
                    return "-1";

                // Convert.ToDateTime reads the text with the current culture, so a day/month order
                // that is ambiguous depends on the host's settings. Text it cannot read throws a
                // FormatException, so a malformed stored birth date makes this getter throw
                // instead of returning "-1".
                var date = Convert.ToDateTime(PatientDateOfBirth);
                // Age is measured against the local clock at the moment of the call. The same
                // record gives a different age on a later read, so a value read once is only a
                // snapshot.
                var dateOfEvent = DateTime.Now;

                // When a date of death is present, the age stops at death instead of counting up
                // to now. The death date is parsed by the same culture rules and can throw in the
                // same way.
                if (!string.IsNullOrEmpty(PatientDateOfDeath))
                {
                    dateOfEvent = Convert.ToDateTime(PatientDateOfDeath);
                }

                // A birth date on or after the reference date gives "-1". This covers a birth date
                // in the future, a death date recorded before the birth, and two exactly equal
                // instants.
                if (date >= dateOfEvent)
                {
                    return "-1";
                }

                // Elapsed time including any time-of-day parts. Only its whole-day count is used
                // below, for patients under one month old.
                TimeSpan ts = dateOfEvent - date;

                // Starts from the raw difference in calendar years. This is one too many when the
                // birthday has not yet come round in the reference year.
                int age = dateOfEvent.Year - date.Year;
                int age2 = 0;
                int age3 = 0;

                if (age > 0)
                {
                    // Subtracts one when the reference date falls before the birthday in the
                    // reference year; the bool converts to 1 for true and 0 for false. Example:
                    // born in month 6 on day 15, reference one year later in month 6 on day 14,
                    // gives 1 - 1 = 0. DateTime.AddYears moves a 29 February birth date to 28
                    // February in a non-leap year, so that birthday counts as reached on 28
                    // February.
                    age -= Convert.ToInt32(dateOfEvent.Date < date.Date.AddYears(age));
                }
                else
                {
                    // Only a year difference of zero reaches this branch, because the earlier
                    // check already ensured the birth date is before the reference date.
                    age = 0;
                }

                // Months and days are worked out only for a patient under one full year. For older
                // patients age2 and age3 stay 0 and the year branch below returns first.
                if (age == 0)
                {
                    // In the same calendar year this is the plain month difference; for example,
                    // month 3 to month 7 gives 4.
                    if (dateOfEvent.Year == date.Year)
                    {
                        age2 = dateOfEvent.Month - date.Month;
                    }
                    else
                    {
                        // Under a year but across a year boundary, the reference date must fall in
                        // the following year, so the months wrap. Example: birth month 11 and
                        // reference month 2 give 12 - 11 + 2 = 3.
                        age2 = 12 - date.Month + dateOfEvent.Month;
                    }

                    // A month counts as complete only once the day of the month has been reached.
                    // Example: birth on day 20 and reference on day 5 turn 3 months into 2.
                    if (dateOfEvent.Day < date.Day)
                    {
                        age2 -= 1;
                    }
                    // The exact day count is used only when no whole month has passed. ts.Days
                    // counts whole 24-hour periods, so a birth time later in the day than the
                    // reference time gives one day fewer.
                    if (age2 == 0)
                    {

                        age3 = ts.Days;
                    }
                }

                // Returned only if none of the branches below match. For a date pair that passes
                // the checks above, age2 and age3 are never negative.
                string result = "";

                // One year and over returns the year count. The separate age == 1 test returns the
                // same digits as the general branch. It mirrors PatientAgeUnits, where this case
                // picks "year" rather than "years".
                if (age == 1)
                {
                    return "1";
                }

                if (age > 0)
                {
                    return string.Format("{0}", age);
                }

                // One to eleven completed months return the month count.
                if (age2 > 0)
                {
                    return string.Format("{0}", age2);
                }

                // Under one month, the day count is grouped into weeks, and the order of these
                // tests matters. 28 days gives 4. Any other count of 21 or more gives 3, 14 to 20
                // gives 2, and 7 to 13 gives 1. Example: 17 days gives 2, paired with "weeks".
                if (age3 == 28)
                {
                    return string.Format("{0}", 4);
                }

                if (age3 >= 21)
                {
                    return string.Format("{0}", 3);
                }

                if (age3 >= 14)
                {
                    return string.Format("{0}", 2);
                }

                if (age3 >= 7)
                {
                    return string.Format("{0}", 1);
                }

                // Zero and one day both report 1, so a newborn is shown as 1 rather than 0.
                if (age3 == 1)
                {
                    return "1";
                }

                if (age3 == 0)
                {
                    return "1";
                }

                // Two to six days are reported as the day count itself; for example, 5 days gives
                // 5.
                if (age3 > 1)
                {
                    return string.Format("{0}", age3);
                }

                return result;
            }
        }

        /// <summary>
        /// A value associated with the age of the patient to indicate year, months, weeks and days.
        /// </summary>
        [NoJournal]
        public string PatientAgeUnits
        {
            // Returns the unit word for PatientAge, using the same branches in the same order. It
            // returns "-1" in exactly the cases where PatientAge does, so the two fall back
            // together. Example: 17 days gives "weeks" to go with "2".
            get
            {
                if (string.IsNullOrEmpty(PatientDateOfBirth))
                    return "-1";

                // Parses the birth date under the same culture and exception rules as PatientAge.
                var date = Convert.ToDateTime(PatientDateOfBirth);
                var dateOfEvent = DateTime.Now;

                if (!string.IsNullOrEmpty(PatientDateOfDeath))
                {
                    // As in PatientAge, a date of death stops the age at death.
                    dateOfEvent = Convert.ToDateTime(PatientDateOfDeath);
                }

                if (date >= dateOfEvent)
                {
                    return "-1";
                }

                TimeSpan ts = dateOfEvent - date;

                int age = dateOfEvent.Year - date.Year;
                int age2 = 0;
                int age3 = 0;

                if (age > 0)
                {
                    age -= Convert.ToInt32(dateOfEvent.Date < date.Date.AddYears(age));
                }
                else
                {
                    age = 0;
                }

                if (age == 0)
                {
                    if (dateOfEvent.Year == date.Year)
                    {
                        age2 = dateOfEvent.Month - date.Month;
                    }
                    else
                    {
                        age2 = 12 - date.Month + dateOfEvent.Month;
                    }

                    if (dateOfEvent.Day < date.Day)
                    {
                        age2 -= 1;
                    }
                    if (age2 == 0)
                    {

                        age3 = ts.Days;
                    }
                }

                string result = "";

                // "year" is returned only for exactly one year; two or more give "years".
                if (age == 1)
                {
                    return "year";
                }

                if (age > 0)
                {
                    return "years";
                }

                if (age2 > 0)
                {
                    return "month";
                }

                // The week boundaries match PatientAge: 7 to 13 days give "week", and 14 days and
                // over give "weeks".
                if (age3 == 28)
                {
                    return "weeks";
                }

                if (age3 >= 21)
                {
                    return "weeks";
                }

                if (age3 >= 14)
                {
                    return "weeks";
                }

                if (age3 >= 7)
                {
                    return "week";
                }

                if (age3 == 1)
                {
                    return "day";
                }

                // Zero days gives the singular "day", to match the "1" from PatientAge.
                if (age3 == 0)
                {
                    return "day";
                }

                if (age3 > 1)
                {
                    // Two to six days give "days".
                    return "days";
                }

                return result;
            }
        }

        /// <summary>
        /// The age of the patient including the units.
        /// </summary>
        [NoJournal]
        public string PatientAgeFormatted
        {
            // Combines the number and the unit using the same branches as PatientAge, for example
            // "23 Years", "3 Month", "2 Weeks" or "1 Day". A missing or not-yet-reached birth date
            // gives "-1" with no unit. The units here are capitalised, unlike the lower-case words
            // of PatientAgeUnits, so the two cannot be compared as text.
            get
            {
                if (string.IsNullOrEmpty(PatientDateOfBirth))
                    return "-1";

                // Parses the birth date under the same culture and exception rules as PatientAge.
                var date = Convert.ToDateTime(PatientDateOfBirth);
                var dateOfEvent = DateTime.Now;

                if (!string.IsNullOrEmpty(PatientDateOfDeath))
                {
                    dateOfEvent = Convert.ToDateTime(PatientDateOfDeath);
                }

                if (date >= dateOfEvent)
                {
                    return "-1";
                }

                TimeSpan ts = dateOfEvent - date;

                int age = dateOfEvent.Year - date.Year;
                int age2 = 0;
                int age3 = 0;

                if (age > 0)
                {
                    age -= Convert.ToInt32(dateOfEvent.Date < date.Date.AddYears(age));
                }
                else
                {
                    age = 0;
                }

                if (age == 0)
                {
                    if (dateOfEvent.Year == date.Year)
                    {
                        age2 = dateOfEvent.Month - date.Month;
                    }
                    else
                    {
                        age2 = 12 - date.Month + dateOfEvent.Month;
                    }

                    if (dateOfEvent.Day < date.Day)
                    {
                        age2 -= 1;
                    }
                    if (age2 == 0)
                    {

                        age3 = ts.Days;
                    }
                }

                string result = "";

                if (age == 1)
                {
                    // Exactly one year takes the singular form; two or more years use the general
                    // branch below.
                    return "1 Year";
                }

                if (age > 0)
                {
                    return string.Format("{0} Years", age);
                }

                if (age2 > 0)
                {
                    return string.Format("{0} Month", age2);
                }

                // The week boundaries match PatientAge: 28 days gives "4 Weeks", and 21 days or
                // more otherwise gives "3 Weeks".
                if (age3 == 28)
                {
                    return "4 Weeks";
                }

                if (age3 >= 21)
                {
                    return "3 Weeks";
                }

                if (age3 >= 14)
                {
                    return "2 Weeks";
                }

                if (age3 >= 7)
                {
                    return "1 Week";
                }

                if (age3 == 1)
                {
                    return "1 Day";
                }

                // Zero days is shown as "1 Day", the same as one day.
                if (age3 == 0)
                {
                    return "1 Day";
                }

                if (age3 > 1)
                {
                    return string.Format("{0} Days", age3);
                }

                return result;
            }
        }


        /// <summary>
        /// The two digit abbreviation of the patient’s state.
        /// </summary>
        public string PatientStateCode { get; set; }

        /// <summary>
        /// The part of the patient's address that specifies the county code.
        /// </summary>
        public string PatientCountyCode { get; set; }


        /// <summary>
        /// The unique identification number of the provider/physician.
        /// </summary>
        public string PhysicianKey { get; set; }


        /// <summary>
        /// A unique ID representing the provider/physician as it appears in the laboratory system.
        /// </summary>
        public string PhysicianLimsKey { get; set; }

        /// <summary>
        /// A unique ID representing the patient as it appears in the laboratory system.
        /// </summary>
        public string PatientLimsPid { get; set; }

        /// <summary>
        /// The name of the physician.
        /// </summary>
        public string PhysicianName
        {
            get
            {
                // Same rule as CoordinatorName. This is derived from the two parts, separately
                // from PhysicianFullName, which is copied as stored.
                if (string.IsNullOrEmpty(PhysicianLastName) && string.IsNullOrEmpty(PhysicianFirstName))
                {
                    return "";
                }

                return PhysicianLastName + ", " + PhysicianFirstName;
            }
        }

        /// <summary>
        /// The last name of the physician.
        /// </summary>
        public string PhysicianLastName { get; set; }

        /// <summary>
        /// The first name of the physician.
        /// </summary>
        public string PhysicianFirstName { get; set; }

        /// <summary>
        /// The full name of the physician.
        /// </summary>
        public string PhysicianFullName { get; set; }

        /// <summary>
        /// The address of the physician.
        /// </summary>
        public string PhysicianAddress { get; set; }

        /// <summary>
        /// Additional address of the physician.
        /// </summary>
        public string PhysicianAddress2 { get; set; }

        /// <summary>
        /// The city in which the physician resides.
        /// </summary>
        public string PhysicianCity { get; set; }

        /// <summary>
        /// The state in which the physician resides.
        /// </summary>
        public string PhysicianState { get; set; }

        /// <summary>
        /// The zipcode in which the physician resides.
        /// </summary>
        public string PhysicianZipCode { get; set; }

        /// <summary>
        /// The country in which the physician resides.
        /// </summary>
        public string PhysicianCountry { get; set; }

        /// <summary>
        /// The degree held by the physician.
        /// </summary>
        public string PhysicianCredentials { get; set; }

        /// <summary>
        /// The gender of the physician.
        /// </summary>
        public string PhysicianGender { get; set; }

        /// <summary>
        /// The specialty of the physician.
        /// </summary>
        public string PhysicianSpecialty { get; set; }

        /// <summary>
        /// The name of the practice operated by the physician.
        /// </summary>
        public string PhysicianPracticeName { get; set; }

        /// <summary>
        /// The primary phone number for the physician.
        /// </summary>
        public string PhysicianPhoneMain { get; set; }

        /// <summary>
        /// The fax number for the physician.
        /// </summary>
        public string PhysicianPhoneFax { get; set; }

        /// <summary>
        /// The primary email for the physician.
        /// </summary>
        public string PhysicianEmail { get; set; }

        /// <summary>
        /// The National Provider Identifier (NPI) for the physician, which identifies the field of practice of the physician.
        /// </summary>
        public string PhysicianNpi { get; set; }
        /// <summary>
        /// The title of the physician.
        /// </summary>
        public string PhysicianTitle { get; set; }

        /// <summary>
        /// The name of the facility the physician belongs to.
        /// </summary>
        public string PhysicianProviderFacilityName { get; set; }

        /// <summary>
        /// The unique identification number that represents the Lab Location.
        /// </summary>
        public string LabLocationKey { get; set; }

        /// <summary>
        /// The name of the lab location.
        /// </summary>
        public string LabLocationName { get; set; }

        /// <summary>
        /// The address of the lab location.
        /// </summary>
        public string LabLocationAddress { get; set; }

        /// <summary>
        /// The full address of the lab location.
        /// </summary>
        public string LabLocationFullAddress { get; set; }

        /// <summary>
        /// The city in which the lab location resides.
        /// </summary>
        public string LabLocationCity { get; set; }

        /// <summary>
        /// The state in which the lab location resides.
        /// </summary>
        public string LabLocationState { get; set; }

        /// <summary>
        /// The zipcode in which the lab location resides.
        /// </summary>
        public string LabLocationZipCode { get; set; }

        /// <summary>
        /// The country in which the lab location resides.
        /// </summary>
        public string LabLocationCountry { get; set; }

        /// <summary>
        /// The primary phone number for the lab location.
        /// </summary>
        public string LabLocationPhoneMain { get; set; }

        /// <summary>
        /// The fax number for the lab location.
        /// </summary>
        public string LabLocationPhoneFax { get; set; }

        /// <summary>
        /// The primary email for the lab location.
        /// </summary>
        public string LabLocationEmail { get; set; }

        /// <summary>
        /// A unique identifier for the provider facility.
        /// </summary>
        public string FacilityKey { get; set; }

        /// <summary>
        /// A unique ID representing the provider facility as it appears in the laboratory system.
        /// </summary>
        public string FacilityLimsKey { get; set; }

        /// <summary>
        /// The identification number of the facility as it appears in the laboratory system.
        /// </summary>
        public string FacilityLimsId { get; set; }

        /// <summary>
        /// The name of the facility.
        /// </summary>
        public string FacilityName { get; set; }

        /// <summary>
        /// The address of the facility.
        /// </summary>
        public string FacilityAddress { get; set; }

        /// <summary>
        /// Additional address information for the facility.
        /// </summary>
        public string FacilityAddressLine2 { get; set; }

        /// <summary>
        /// The city in which the facility resides.
        /// </summary>
        public string FacilityCity { get; set; }

        /// <summary>
        /// The state in which the facility resides.
        /// </summary>
        public string FacilityState { get; set; }

        /// <summary>
        /// The country in which the facility resides.
        /// </summary>
        public string FacilityCountry { get; set; }

        /// <summary>
        /// The county in which the facility resides.
        /// </summary>
        public string FacilityCounty { get; set; }

        /// <summary>
        /// The zipcode in which the facility resides.
        /// </summary>
        public string FacilityZipCode { get; set; }

        /// <summary>
        /// The primary phone of the facility.
        /// </summary>
        public string FacilityPhoneMain { get; set; }

        /// <summary>
        /// The fax number of the facility.
        /// </summary>
        public string FacilityPhoneFax { get; set; }

        /// <summary>
        /// The name of a contact person at the facility.
        /// </summary>
        public string FacilityContact { get; set; }

        /// <summary>
        /// The last name of a contact person at the facility.
        /// </summary>
        public string FacilityContactLastName { get; set; }

        /// <summary>
        /// The first name of a contact person at the facility.
        /// </summary>
        public string FacilityContactFirstName { get; set; }

        /// <summary>
        /// The email address of the facility.
        /// </summary>
        public string FacilityEmail { get; set; }

        /// <summary>
        /// The laboratory type of the facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string FacilityLabType { get; set; }

        /// <summary>
        /// The laboratory type 'other' of the facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string FacilityLabTypeOther { get; set; }

        /// <summary>
        /// The laboratory type number of the facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string FacilityLabTypeNumber { get; set; }

        /// <summary>
        /// The type of facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string FacilityType { get; set; }

        /// <summary>
        /// The 'other' type of facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string FacilityTypeOther { get; set; }

        /// <summary>
        /// The NPI number of the facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string FacilityNpi { get; set; }

        /// <summary>
        /// The agency number of the facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string FacilityAgencyNumber { get; set; }

        /// <summary>
        /// The CLIA number of the facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string FacilityCliaNumber { get; set; }

        /// <summary>
        /// The department of the facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string FacilityDepartment { get; set; }

        /// <summary>
        /// The HL7 identifier of the facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string FacilityHL7Id { get; set; }

        /// <summary>
        /// The state code of the facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string FacilityStateCode { get; set; }

        /// <summary>
        /// The county code of the facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string FacilityCountyCode { get; set; }

        /// <summary>
        /// A unique ID representing the collecting facility.  
        /// Used to query the facility database to get the collecting facility information
        /// </summary>
        public string CollectionFacilityKey { get; set; }

        /// <summary>
        /// A unique NPI representing the collecting facility as it appears in the laboratory system.
        /// </summary>
        public string CollectionFacilityNpi { get; set; }

        /// <summary>
        /// A unique ID representing the collecting facility as it appears in the laboratory system.
        /// </summary>
        public string CollectionFacilityLimsKey { get; set; }

        /// <summary>
        /// The identification number of the collecting facility as it appears in the laboratory system.
        /// </summary>
        public string CollectionFacilityLimsId { get; set; }

        public string CollectionFacilityName { get; set; }

        /// <summary>
        /// The address of the collecting facility.
        /// </summary>
        public string CollectionFacilityAddress { get; set; }

        /// <summary>
        /// Additional address information of the collecting facility.
        /// </summary>
        public string CollectionFacilityAddressLine2 { get; set; }

        /// <summary>
        /// The city in which the collecting facility resides.
        /// </summary>
        public string CollectionFacilityCity { get; set; }

        /// <summary>
        /// The state in which the collecting facility resides.
        /// </summary>
        public string CollectionFacilityState { get; set; }

        /// <summary>
        /// The country in which the collecting facility resides.
        /// </summary>
        public string CollectionFacilityCountry { get; set; }

        /// <summary>
        /// The county in which the collecting facility resides.
        /// </summary>
        public string CollectionFacilityCounty { get; set; }

        /// <summary>
        /// The zipcode in which the collecting facility resides.
        /// </summary>
        public string CollectionFacilityZipCode { get; set; }

        /// <summary>
        /// The primary phone number of the collecting facility.
        /// </summary>
        public string CollectionFacilityPhoneMain { get; set; }

        /// <summary>
        /// The title of the collecting facility.
        /// </summary>
        public string CollectionFacilityTitle { get; set; }
        /// <summary>
        /// The fax number of the collecting facility.
        /// </summary>
        public string CollectionFacilityPhoneFax { get; set; }

        /// <summary>
        /// The full name of a contact person in the collecting facility.
        /// </summary>
        public string CollectionFacilityContact
        {
            get
            {
                // Same rule as CoordinatorName: "" only when both parts are empty, otherwise
                // "Last, First" with the comma always present.
                if (string.IsNullOrEmpty(CollectionFacilityContactLastName) && string.IsNullOrEmpty(CollectionFacilityContactFirstName))
                {
                    return "";
                }
                return CollectionFacilityContactLastName + ", " + CollectionFacilityContactFirstName;
            }
        }

        /// <summary>
        /// The last name of a contact person for the collecting facility.
        /// </summary>
        public string CollectionFacilityContactLastName { get; set; }

        /// <summary>
        /// The first name of a contact person for the collecting facility.
        /// </summary>
        public string CollectionFacilityContactFirstName { get; set; }

        /// <summary>
        /// The email address of the collecting facility.
        /// </summary>
        public string CollectionFacilityEmail { get; set; }

        /// <summary>
        /// The laboratory type of the collecting facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string CollectionFacilityLabType { get; set; }

        /// <summary>
        /// The laboratory type 'other' of the collecting facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string CollectionFacilityLabTypeOther { get; set; }

        /// <summary>
        /// The laboratory type number of the collecting facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string CollectionFacilityLabTypeNumber { get; set; }

        /// <summary>
        /// The 'other' type of collecting facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string CollectionFacilityTypeOther { get; set; }

        /// <summary>
        /// The type of collecting facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string CollectionFacilityType { get; set; }

        /// <summary>
        /// The agency number of the collecting facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string CollectionFacilityAgencyNumber { get; set; }

        /// <summary>
        /// The CLIA number of the collecting facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string CollectionFacilityCliaNumber { get; set; }

        /// <summary>
        /// The department of the collecting facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string CollectionFacilityDepartment { get; set; }

        /// <summary>
        /// The ZALRIRIX CDC lab identifier of the collecting facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string CollectionFacilityZALRIRIXName { get; set; }

        /// <summary>
        /// The ZALRIRIX CDC lab identifier 'other' value of the collecting facility. One of several key fields used when routing results to facilities.
        /// </summary>
        public string CollectionFacilityZALRIRIXOther { get; set; }

        /// <summary>
        /// The state code of the collecting facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string CollectionFacilityStateCode { get; set; }

        /// <summary>
        /// The county code of the collecting facility.  One of several key fields used when routing results to facilities.
        /// </summary>
        public string CollectionFacilityCountyCode { get; set; }

        /// <summary>
        /// The identifier the collecting lab assigned to this specimen.
        /// </summary>
        public string CollectionFacilitySpecimenID { get; set; }

        /// <summary>
        /// The identifier the collecting lab assigned to the patient.
        /// </summary>
        public string CollectionFacilityPatientID { get; set; }

        /// <summary>
        /// The internal identifier the submitting lab assigned to the patient.
        /// </summary>
        public string SubmitterPatientID { get; set; }

        /// <summary>
        /// A unique identifier of the lab facility.
        /// </summary>
        public string LabContactKey { get; set; }

        /// <summary>
        /// The lab employee’s name.
        /// </summary>
        public string LabContactFullName { get; set; }
        /// <summary>
        /// The lab contact's name for display, built from the last, first and middle names.
        /// </summary>
        public string LabContactDisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(LabContactLastName) && string.IsNullOrEmpty(LabContactFirstName))
                {
                    return "";
                }
                // The space before the middle name is always added, so an empty or null middle
                // name leaves a trailing space, as in "Last, First ". This is unlike PatientName,
                // which adds the space only when a middle name exists.
                return LabContactLastName + ", " + LabContactFirstName + ' ' + LabContactMiddleName;
            }
        }

        /// <summary>
        /// The last name or surname of the lab employee.
        /// </summary>
        public string LabContactLastName { get; set; }

        /// <summary>
        /// The first name of the lab employee.
        /// </summary>
        public string LabContactFirstName { get; set; }

        /// <summary>
        /// The middle name of the lab employee.
        /// </summary>
        public string LabContactMiddleName { get; set; }

        /// <summary>
        /// The telephone number of the lab where the specimens were received.
        /// </summary>
        public string LabContactPhoneMain { get; set; }

        /// <summary>
        /// The email address of the lab employee who received the specimen.
        /// </summary>
        public string LabContactEmail { get; set; }

        /// <summary>
        /// The department where the lab employee works.
        /// </summary>
        public string LabContactDepartment { get; set; }

        /// <summary>
        /// The fax telephone number of the lab where lab results are sent.
        /// </summary>
        public string LabContactFax { get; set; }

        /// <summary>
        /// The street of the lab where the specimens were received.
        /// </summary>
        public string LabContactAddress { get; set; }

        /// <summary>
        /// The state of the lab where the specimens were received.
        /// </summary>
        public string LabContactState { get; set; }

        /// <summary>
        /// The county of the lab where the specimens were received.
        /// </summary>
        public string LabContactCounty { get; set; }

        /// <summary>
        /// The city of the lab where the specimens were received.
        /// </summary>
        public string LabContactCity { get; set; }

        /// <summary>
        /// The zip code of the lab where the specimens were received.
        /// </summary>
        public string LabContactZipCode { get; set; }

        /// <summary>
        /// The unique ID representing the laboratory the subscriber works for.
        /// </summary>
        public string LabHAICoordinatorID { get; set; }

        /// <summary>
        /// A unique ID representing the patient's primary insurance.
        /// </summary>
        public string PrimaryInsuranceKey { get; set; }

        /// <summary>
        /// A unique ID representing the patient's primary insurance as it appears in the laboratory system.
        /// </summary>
        public string PrimaryInsuranceLimsKey { get; set; }

        /// <summary>
        /// The patient's primary insurance company name.
        /// </summary>
        public string PrimaryInsuranceName { get; set; }

        /// <summary>
        /// The patient's primary comp insurance company name.
        /// </summary>
        public string PrimaryInsuranceCompName { get; set; }

        /// <summary>
        /// The patient's primary insurance company address.
        /// </summary>
        public string PrimaryInsuranceAddress { get; set; }

        /// <summary>
        /// Additional address information of the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsuranceAddress2 { get; set; }

        /// <summary>
        /// The city in which the patient's primary insurance company resides.
        /// </summary>
        public string PrimaryInsuranceCity { get; set; }

        /// <summary>
        /// The state in which the patient's primary insurance company resides.
        /// </summary>
        public string PrimaryInsuranceState { get; set; }

        /// <summary>
        /// The zipcode in which the patient's primary insurance company resides.
        /// </summary>
        public string PrimaryInsuranceZipCode { get; set; }

        /// <summary>
        /// The primary phone number for the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsurancePhoneMain { get; set; }

        /// <summary>
        /// The fax number for the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsurancePhoneFax { get; set; }

        /// <summary>
        /// A contact person at the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsuranceContact { get; set; }

        /// <summary>
        /// The primary email for the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsuranceEmail { get; set; }

        /// <summary>
        /// The country in which the patient's primary insurance company resides.
        /// </summary>
        public string PrimaryInsuranceCountry { get; set; }

        /// <summary>
        /// The policy ID number for the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsurancePolicyId { get; set; }

        /// <summary>
        /// The policy holder last name for the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsurancePolicyHolderLastName { get; set; }

        /// <summary>
        /// The policy holder first name for the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsurancePolicyHolderFirstName { get; set; }

        /// <summary>
        /// The policy holder middle name for the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsurancePolicyHolderMiddleName { get; set; }

        /// <summary>
        /// The policy holder email address for the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsurancePolicyHolderEmail { get; set; }

        /// <summary>
        /// The policy holder social security number for the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsurancePolicyHolderSSN { get; set; }

        /// <summary>
        /// The policy holder employer name for the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsurancePolicyHolderEmployer { get; set; }

        /// <summary>
        /// The policy holder driver's license number for the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsurancePolicyHolderDriverLicense { get; set; }

        /// <summary>
        /// The policy holder date of birth for the patient's primary insurance company.
        /// </summary>
        public DateTime? PrimaryInsurancePolicyHolderDateOfBirth { get; set; }

        /// <summary>
        /// The payment group number for the patient's primary insurance.
        /// </summary>
        public string PrimaryInsuranceGroupNumber { get; set; }

        /// <summary>
        /// The subscriber number for the patient's primary insurance company.
        /// </summary>
        public string PrimaryInsuranceSubscriberNumber { get; set; }

        /// <summary>
        /// 	The person in the patient’s primary insurance company who insures the patient.
        /// </summary>
        public string PrimaryInsuranceInsuredName { get; set; }

        /// <summary>
        /// The  patient’s relationship to the insured person at the patient’s primary insurance company.
        /// </summary>
        public string PrimaryInsuranceRelationshipToInsured { get; set; }

        /// <summary>
        /// The date of the injury for the patient's primary insurance.
        /// </summary>
        public DateTime? PrimaryInsuranceInjuryDate { get; set; }

        /// <summary>
        /// The date the patient’s primary insurance coverage starts.
        /// </summary>
        public DateTime? PrimaryInsuranceDateStarted { get; set; }

        /// <summary>
        /// The date the patient’s primary insurance coverage expires.
        /// </summary>
        public DateTime? PrimaryInsuranceDateExpired { get; set; }

        /// <summary>
        /// The status of the patient's primary insurance.
        /// </summary>
        public string PrimaryInsuranceStatus { get; set; }

        /// <summary>
        /// The code for the patient's primary insurance.
        /// </summary>
        public string PrimaryInsuranceCode { get; set; }

        /// <summary>
        /// The category of the patient’s primary insurance.
        /// </summary>
        public string PrimaryInsuranceCategory { get; set; }

        /// <summary>
        /// The insurance type code of the patient’s primary insurance.
        /// </summary>
        public string PrimaryInsuranceType { get; set; }

        /// <summary>
        /// The provider category of patient's primary insurance.
        /// </summary>
        public string PrimaryInsuranceProviderCategory { get; set; }

        /// <summary>
        /// A unique ID representing the patient's secondary insurance.
        /// </summary>
        public string SecondaryInsuranceKey { get; set; }

        /// <summary>
        /// A unique ID representing the patient's secondary insurance company as it appears in the laboratory system.
        /// </summary>
        public string SecondaryInsuranceLimsKey { get; set; }

        /// <summary>
        /// The patient's secondary insurance company name.
        /// </summary>
        public string SecondaryInsuranceName { get; set; }

        /// <summary>
        /// The patient's secondary comp insurance company name.
        /// </summary>
        public string SecondaryInsuranceCompName { get; set; }

        /// <summary>
        /// The patient’s secondary insurance company address.
        /// </summary>
        public string SecondaryInsuranceAddress { get; set; }

        /// <summary>
        /// Additional address information for the patient’s secondary insurance company.
        /// </summary>
        public string SecondaryInsuranceAddress2 { get; set; }

        /// <summary>
        /// The city in which the patient’s secondary insurance company resides.
        /// </summary>
        public string SecondaryInsuranceCity { get; set; }

        /// <summary>
        /// The state in which the patient’s secondary insurance company resides.
        /// </summary>
        public string SecondaryInsuranceState { get; set; }

        /// <summary>
        /// The zipcode in which the patient’s secondary insurance company resides.
        /// </summary>
        public string SecondaryInsuranceZipCode { get; set; }

        /// <summary>
        /// The primary phone number for the patient’s secondary insurance company.
        /// </summary>
        public string SecondaryInsurancePhoneMain { get; set; }

        /// <summary>
        /// The fax number for the patient’s secondary insurance company.
        /// </summary>
        public string SecondaryInsurancePhoneFax { get; set; }

        /// <summary>
        /// A contact person at the patient’s secondary insurance company.
        /// </summary>
        public string SecondaryInsuranceContact { get; set; }

        /// <summary>
        /// The primary email for the patient’s secondary insurance company.
        /// </summary>
        public string SecondaryInsuranceEmail { get; set; }

        /// <summary>
        /// The country in which the patient’s secondary insurance company resides.
        /// </summary>
        public string SecondaryInsuranceCountry { get; set; }

        /// <summary>
        /// The policy ID number for the patient's secondary insurance company.
        /// </summary>
        public string SecondaryInsurancePolicyId { get; set; }

        /// <summary>
        /// The policy holder last name for the patient's secondary insurance company.
        /// </summary>
        public string SecondaryInsurancePolicyHolderLastName { get; set; }

        /// <summary>
        /// The policy holder first name for the patient's secondary insurance company.
        /// </summary>
        public string SecondaryInsurancePolicyHolderFirstName { get; set; }

        /// <summary>
        /// The policy holder middle name for the patient's secondary insurance company.
        /// </summary>
        public string SecondaryInsurancePolicyHolderMiddleName { get; set; }

        /// <summary>
        /// The policy holder email address for the patient's secondary insurance company.
        /// </summary>
        public string SecondaryInsurancePolicyHolderEmail { get; set; }

        /// <summary>
        /// The policy holder social security number for the patient's secondary insurance company.
        /// </summary>
        public string SecondaryInsurancePolicyHolderSSN { get; set; }

        /// <summary>
        /// The policy holder employer name for the patient's secondary insurance company.
        /// </summary>
        public string SecondaryInsurancePolicyHolderEmployer { get; set; }

        /// <summary>
        /// The policy holder driver's license number for the patient's secondary insurance company.
        /// </summary>
        public string SecondaryInsurancePolicyHolderDriverLicense { get; set; }

        /// <summary>
        /// The policy holder date of birth for the patient's secondary insurance company.
        /// </summary>
        public DateTime? SecondaryInsurancePolicyHolderDateOfBirth { get; set; }

        /// <summary>
        /// The payment group number for the patient's secondary insurance.
        /// </summary>
        public string SecondaryInsuranceGroupNumber { get; set; }

        /// <summary>
        /// The subscriber number for the patient's secondary insurance company.
        /// </summary>
        public string SecondaryInsuranceSubscriberNumber { get; set; }

        /// <summary>
        /// 	The person in the patient’s secondary insurance company who insures the patient.
        /// </summary>
        public string SecondaryInsuranceInsuredName { get; set; }

        /// <summary>
        /// The  patient’s relationship to the insured person at the patient’s secondary insurance company.
        /// </summary>
        public string SecondaryInsuranceRelationshipToInsured { get; set; }

        /// <summary>
        /// The date of injury for the patient's secondary insurance.
        /// </summary>
        public DateTime? SecondaryInsuranceInjuryDate { get; set; }

        /// <summary>
        /// The date the patient’s secondary insurance coverage starts.
        /// </summary>
        public DateTime? SecondaryInsuranceDateStarted { get; set; }

        /// <summary>
        /// The date the patient’s secondary insurance coverage expires.
        /// </summary>
        public DateTime? SecondaryInsuranceDateExpired { get; set; }

        /// <summary>
        /// The status of the patient's secondary insurance.
        /// </summary>
        public string SecondaryInsuranceStatus { get; set; }

        /// <summary>
        /// The code for the patient's secondary insurance.
        /// </summary>
        public string SecondaryInsuranceCode { get; set; }

        /// <summary>
        /// The category of the patient’s secondary insurance.
        /// </summary>
        public string SecondaryInsuranceCategory { get; set; }

        /// <summary>
        /// The insurance type code of the patient’s secondary insurance.
        /// </summary>
        public string SecondaryInsuranceType { get; set; }

        /// <summary>
        /// The provider category of patient's secondary insurance.
        /// </summary>
        public string SecondaryInsuranceProviderCategory { get; set; }

        /// <summary>
        /// The Medicaid ARKids ID number of the patient.
        /// </summary>
        public string MedicaidArKidsNumber { get; set; }

        /// <summary>
        /// The Medicare ID number of the patient.
        /// </summary>
        public string MedicareNumber { get; set; }

        /// <summary>
        /// The Calredie ID number of the patient.
        /// </summary>
        public string CalredieNumber { get; set; }

        /// <summary>
        /// The Specimen ID number id of the order.
        /// </summary>
        public string SampleId { get; set; }

        /// <summary>
        /// Employed or Volunteer in Healthcare setting.
        /// </summary>
        public string EmployedInHealthcare { get; set; }

        /// <summary>
        /// Determines if the patient is exhibiting symptoms.
        /// </summary>
        public string Symptomatic { get; set; }

        /// <summary>
        /// Determines if the patient has been hospitalized.
        /// </summary>
        public string Hospitalized { get; set; }

        /// <summary>
        /// Determines if the patient has been in the ICU.
        /// </summary>
        public string Icu { get; set; }

        /// <summary>
        /// Resident in Congregate Care Setting.
        /// </summary>
        public string ResidentInCongrageteCare { get; set; }

        /// <summary>
        /// Determines if the patient is pregnant.
        /// </summary>
        public string Pregnant { get; set; }

        /// <summary>
        /// Non-Congregate Care patient traveling type.
        /// </summary>
        public string PatientTravel { get; set; }

        /// <summary>
        /// Recent travel history.
        /// </summary>
        public string RecentTravel { get; set; }

        /// <summary>
        /// Recent date of symptom onset.
        /// </summary>
        public DateTime? DateSymptomOnset { get; set; }

        /// <summary>
        /// Other interstate locations visited by the patient.
        /// </summary>
        public string InterstateLocation { get; set; }

        /// <summary>
        /// Other international locations visited by the patient.
        /// </summary>
        public string InternationalLocation { get; set; }

        /// <summary>
        /// Resident at a long-term care facility.
        /// </summary>
        public string LongTermCareFacility { get; set; }

        /// <summary>
        /// Patient employer name.
        /// </summary>
        public string EmployerName { get; set; }

        /// <summary>
        /// Patient employer address.
        /// </summary>
        public string EmployerAddress { get; set; }

        /// <summary>
        /// Patient employer city.
        /// </summary>
        public string EmployerCity { get; set; }

        /// <summary>
        /// Patient employer state.
        /// </summary>
        public string EmployerState { get; set; }

        /// <summary>
        /// Patient employer zipcode.
        /// </summary>
        public string EmployerZipCode { get; set; }

        /// <summary>
        /// Contacts associated with the order.
        /// </summary>
        public List<string> Contacts { get; set; }

        /// <summary>
        /// A unique ID representing the contact associated with the order.  
        /// </summary>
        public string ContactKey { get; set; }

        /// <summary>
        /// A unique ID representing the contact associated with the order as it appears in the laboratory system.
        /// </summary>
        public string ContactClientKey { get; set; }

        /// <summary>
        /// The full name of the contact associated with the order.
        /// </summary>
        public string ContactFullName
        {
            get
            {
                // Same rule as CoordinatorName: "" only when both parts are empty, otherwise
                // "Last, First" with the comma always present.
                if (string.IsNullOrEmpty(ContactLastName) && string.IsNullOrEmpty(ContactFirstName))
                {
                    return "";
                }
                return ContactLastName + ", " + ContactFirstName;
            }
        }

        /// <summary>
        /// The last name of the contact associated with the order. 
        /// </summary>
        public string ContactLastName { get; set; }

        /// <summary>
        /// The first name of the contact associated with the order. 
        /// </summary>
        public string ContactFirstName { get; set; }

        /// <summary>
        /// The address of the contact associated with the order. 
        /// </summary>
        public string ContactAddress { get; set; }

        /// <summary>
        /// The address of the contact associated with the order. 
        /// </summary>
        public string ContactAddress2 { get; set; }

        /// <summary>
        /// The city of the contact associated with the order.  
        /// </summary>
        public string ContactCity { get; set; }

        /// <summary>
        /// The state of the contact associated with the order.  
        /// </summary>
        public string ContactState { get; set; }

        /// <summary>
        /// The zipcode of the contact associated with the order.  
        /// </summary>
        public string ContactZipCode { get; set; }

        /// <summary>
        /// The country of the contact associated with the order.  
        /// </summary>
        public string ContactCountry { get; set; }

        /// <summary>
        /// The county of the contact associated with the order.  
        /// </summary>
        public string ContactCounty { get; set; }

        /// <summary>
        /// The primary contact number of the contact associated with the order.  
        /// </summary>
        public string ContactPhoneMain { get; set; }

        /// <summary>
        /// The fax number of the contact associated with the order.  
        /// </summary>
        public string ContactPhoneFax { get; set; }

        /// <summary>
        /// The email address of the contact associated with the order.  
        /// </summary>
        public string ContactEmail { get; set; }

        /// <summary>
        /// The NPI of the contact associated with the order.  This is a value used by the physician to identify the field of practice.
        /// </summary>
        public string ContactNpi { get; set; }

        /// <summary>
        /// The name part after the last name of the contact associated with the order.
        /// For example, if the contact name is listed as "Last, First, DDS", the contact.suffix will be DDS.
        /// </summary>
        public string ContactSuffix { get; set; }

        /// <summary>
        /// The facility of the contact associated with the order.
        /// </summary>
        public string ContactProviderFacilityName { get; set; }

        /// <summary>
        /// A lab generated code that identifies a HAI report.
        /// </summary>
        public string LabHaiCoordinatorCode { get; set; }

        /// <summary>
        /// Fills the contact details associated with the order.
        /// </summary>
        /// <param name="contact">The contact details details that will be filled.</param>
        public void FillContactDetails(ContactInfo contact)
        {
            // Every field listed here is overwritten, including with null when the source has
            // none, so earlier edits to these fields are lost. contact must not be null, because
            // each line reads from it. ContactClientKey is taken from LimsId, while
            // FillContactPhysicianDetails reads LimsKey.
            ContactAddress = contact.Address;
            ContactAddress2 = contact.Address2;
            ContactCity = contact.City;
            ContactState = contact.State;
            ContactZipCode = contact.ZipCode;
            ContactCountry = contact.Country;
            ContactCounty = contact.County;
            ContactKey = contact.Key;
            ContactClientKey = contact.LimsId;
            ContactLastName = contact.LastName;
            ContactFirstName = contact.FirstName;
            ContactPhoneMain = contact.PhoneMain;
            ContactPhoneFax = contact.PhoneFax;
            ContactEmail = contact.Email;
            ContactNpi = contact.Npi;
            ContactSuffix = contact.Suffix;
            ContactProviderFacilityName = contact.ProviderFacilityName;
        }

        /// <summary>
        /// Fills in the physician details for a test order.
        /// </summary>
        /// <param name="contact">The contact information associated with the physician.</param>
        public void FillContactPhysicianDetails(ContactInfo contact)
        {
            // Same overwrite rule as FillContactDetails, and contact must not be null.
            // PhysicianFullName is copied as stored, while PhysicianName is rebuilt from the last
            // and first names.
            PhysicianKey = contact.Key;
            PhysicianAddress = contact.Address;
            PhysicianAddress2 = contact.Address2;
            PhysicianCity = contact.City;
            PhysicianState = contact.State;
            PhysicianZipCode = contact.ZipCode;
            PhysicianCountry = contact.Country;
            PhysicianCredentials = contact.Credentials;
            PhysicianGender = contact.Gender;
            PhysicianSpecialty = contact.Specialty;
            PhysicianPracticeName = contact.PracticeName;
            PhysicianLimsKey = contact.LimsKey;
            PhysicianLastName = contact.LastName;
            PhysicianFirstName = contact.FirstName;
            PhysicianFullName = contact.FullName;
            PhysicianPhoneMain = contact.PhoneMain;
            PhysicianPhoneFax = contact.PhoneFax;
            PhysicianEmail = contact.Email;
            PhysicianNpi = contact.Npi;
            PhysicianTitle = contact.Title;
            PhysicianProviderFacilityName = contact.ProviderFacilityName;
        }

        /// <summary>
        /// Fills the given test order with lab location details.
        /// </summary>
        /// <param name="info">The lab location information.</param>
        public void FillLabLocationDetails(LabLocatioInfo info)
        {
            // Overwrites the location fields listed here, including with nulls; info must not be
            // null.
            LabLocationKey = info.Key;
            LabLocationName = info.Name;
            LabLocationAddress = info.Address;
            LabLocationFullAddress = info.FullAddress;
            LabLocationCity = info.City;
            LabLocationState = info.State;
            LabLocationZipCode = info.ZipCode;
            LabLocationPhoneMain = info.PhoneMain;
            LabLocationPhoneFax = info.PhoneFax;
            LabLocationEmail = info.Email;
        }

        /// <summary>
        /// Fills the patient details for the test order.
        /// </summary>
        /// <param name="patient">The patient to fill the details for.</param>
        public void FillPatientDetails(PatientInfo patient)
        {
            // Overwrites every patient field listed here, including with nulls; patient must not
            // be null.
            PatientKey = patient.Key;
            PatientLimsKey = patient.LimsPID;
            PatientMrn = patient.Mrn;
            PatientLastName = patient.LastName;
            PatientMiddleName = patient.MiddleName;
            PatientFirstName = patient.FirstName;
            PatientSocialSecurityNumber = patient.SocialSecurityNumber;
            PatientAddress = patient.Address;
            PatientAddressLine2 = patient.Address2;
            PatientCity = patient.City;
            PatientState = patient.State;
            PatientZipCode = patient.ZipCode;
            PatientCounty = patient.County;
            PatientCountry = patient.Country;
            // The birth date is copied as text, and it is the value that PatientAge,
            // PatientAgeUnits and PatientAgeFormatted parse. Text here that Convert.ToDateTime
            // cannot read makes those getters throw.
            PatientDateOfBirth = patient.DateOfBirth;
            PatientGender = patient.Gender;
            PatientGenderOther = patient.GenderOther;
            PatientReligion = patient.Religion;
            PatientRace = patient.Race;
            PatientRaceOther = patient.RaceOther;
            PatientRaceOther2 = patient.RaceOther2;
            PatientRaceOther3 = patient.RaceOther3;
            PatientRaces = patient.Races;
            PatientPhoneMain = patient.PhoneMain;
            PatientOccupation = patient.Occupation;
            PatientEstimatedDueDate = patient.EstimatedDueDate;
            PatientPhoneWork = patient.PhoneWork;
            PatientPhoneSecondary = patient.PhoneSecondary;
            PatientPhoneFax = patient.PhoneFax;
            PatientMedicaidNumber = patient.MedicaidNumber;
            PatientMaritalStatus = patient.MaritalStatus;
            PatientMaritalStatusOther = patient.MaritalStatusOther;
            PatientEthnicity = patient.Ethnicity;
            PatientEstimatedDueDate = patient.EstimatedDueDate;
            PatientEmail = patient.Email;
            PatientWeight = patient.Weight;
            PatientHeight = patient.Height;
        }

        /// <summary>
        /// Fills the 'created by' information for the test order.
        /// </summary>
        /// <param name="user">The user who created the event </param>
        public void FillCreatedBy(UserInfo user)
        {
            // Sets only the key, names, email and main phone. CreatedByTitle and
            // CreatedByFacilityKey keep their earlier values. user must not be null.
            CreatedByKey = user.Key;
            CreatedByLastName = user.LastName;
            CreatedByFirstName = user.FirstName;
            CreatedByEmail = user.EmailAddress;
            CreatedByPhoneMain = user.PhoneMain;
        }

        /// <summary>
        /// Fill in the specified test order's facility details.
        /// </summary>
        /// <param name="Facility">The Facility details to be filled.</param>
        public void FillFacilityDetails(FacilityInfo Facility)
        {
            // Copies the identity, address and contact fields plus the HL7 id. The LIMS, type,
            // lab-type, NPI, CLIA and code fields of the facility keep their earlier values.
            // Facility must not be null.
            FacilityKey = Facility.Key;
            FacilityName = Facility.Name;
            FacilityAddress = Facility.Address;
            FacilityAddressLine2 = Facility.Address2;
            FacilityCity = Facility.City;
            FacilityState = Facility.State;
            FacilityZipCode = Facility.ZipCode;
            FacilityCountry = Facility.Country;
            FacilityCounty = Facility.County;
            FacilityPhoneMain = Facility.PhoneMain;
            FacilityPhoneFax = Facility.PhoneFax;
            FacilityEmail = Facility.Email;
            FacilityHL7Id = Facility.HL7Id;
        }

        /// <summary>
        /// Fills in the collection facility details for a test order.
        /// </summary>
        /// <param name="facility">The FacilityInfo object containing the collection facility details.</param>
        public void FillCollectionFacilityDetails(FacilityInfo facility)
        {
            // Same pattern as FillFacilityDetails for the collecting facility, with Title copied
            // as well. facility must not be null.
            CollectionFacilityKey = facility.Key;
            CollectionFacilityName = facility.Name;
            CollectionFacilityAddress = facility.Address;
            CollectionFacilityAddressLine2 = facility.Address2;
            CollectionFacilityCity = facility.City;
            CollectionFacilityState = facility.State;
            CollectionFacilityZipCode = facility.ZipCode;
            CollectionFacilityCountry = facility.Country;
            CollectionFacilityCounty = facility.County;
            CollectionFacilityPhoneMain = facility.PhoneMain;
            CollectionFacilityPhoneFax = facility.PhoneFax;
            CollectionFacilityEmail = facility.Email;
            CollectionFacilityTitle = facility.Title;
        }

        /// <summary>
        /// Returns the answer to the question at the given index.
        /// </summary>
        /// <param name="index">The index of the question.</param>
        /// <returns>The answer to the question.</returns>
        private string GetQuestionAnswer(int index)
        {
            // Questions are matched in one of two ways. If any question carries the 1-based Index
            // equal to index + 1, that question is used; Question3 passes 2 and so looks for Index
            // 3. Example: items with Index 3, 1, 2 in that list order give Question2 the item
            // whose Index is 2, wherever it sits in the list.
            if (EpiQuestions?.Any(q => q.Index == index + 1) == true)
            {
                // With duplicate Index values, First returns the earliest in list order.
                // EpiQuestions is not null here because Any already returned true.
                return EpiQuestions?.First(q => q.Index == index + 1).AnswerString;
            }
            else if (EpiQuestions?.All(q => q.Index == 0) == true)
            {
                // The position in the list is used only when every question has Index 0. Example:
                // three items all with Index 0 give Question2 the item at position 1 and give
                // Question5 null. An empty list also passes the All test, because All is true when
                // there are no items, and then fails this count check.
                if (EpiQuestions?.Count > index)
                {
                    return EpiQuestions[index].AnswerString;
                }
            }
            // Null for a null list, for a position past the end, or for a list where some items
            // are numbered and none carries the wanted number.
            return null;
        }

        /// <summary>
        /// Non queryable fields
        /// </summary>
        [NoJournal]
        public List<Dictionary<string, string>> Labels { get; set; } = new List<Dictionary<string, string>>();

        /// <summary>
        /// The fields that can be corrected (with values to store pre-correction)
        /// </summary>
        [NoJournal]
        public Dictionary<string, object> CorrectionFields { get; set; } = new Dictionary<string, object>();


    }
}
