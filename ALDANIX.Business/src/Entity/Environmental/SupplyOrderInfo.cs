/*
 * Holds one supply order as a flat record: its identity through the inherited Key and a fixed
 * prefix, review and approval state, the creating user's contact details and local time zone, the
 * facility's details as separate strings, eighty numbered order item slots beside a typed item
 * list, and shipment tracking. Almost every member is a plain auto-property with no validation.
 * The status strings and the time zone are computed from their backing values on each read.
 * Callers fill the record field by field, and nothing here enforces any order of assignment.
 */
using System;
using System.Collections.Generic;
using ALDANIX.Business.Enums;

namespace ALDANIX.Business.Entity.Environmental
{
    public class SupplyOrderInfo : EntityRecord
    {
        /// <summary>
        /// Joins a fixed label with the inherited Key, so a Key of "123" gives "(SupplyOrder)-123".
        /// A null Key gives "(SupplyOrder)-" because string concatenation treats null as empty.
        /// </summary>
        public override string ToString()
        {
            return "(SupplyOrder)-" + Key;
        }

        /// <summary>
        /// Overrides the base member with one constant, so every instance reports the same prefix
        /// whatever its data.
        /// </summary>
        public override string Prefix => "SPL";
		
        /// <summary>
        /// Defaults to false until a caller sets it, and no other member here changes it.
        /// </summary>
        public bool IsPending { get; set; }

        public string FormName { get; set; }
        public string FormKey { get; set; }
        public bool HasAccessioningReport { get; set; }
        public bool HasReports { get; set; }
        /// <summary>
        /// Nullable, so null stands for a date that was never recorded rather than for a default
        /// date.
        /// </summary>
        public DateTime? DateCollected { get; set; }
        public DateTime? DateSubmitted { get; set; }

        // epi review
		public bool IsFlaggedForEpiReview { get; set; }
		public string EpiProgramKey { get; set; }
		public string EpiProgramName { get; set; }
		public EpiReviewStatus EpiReviewStatus { get; set; }
		/// <summary>
		/// Recomputed from EpiReviewStatus on every read, so it can never drift from that property.
		/// It has no setter.
		/// </summary>
		public string EpiReviewStatusString => EpiReviewStatus.EnumToString();

        // test order review
		public string ReviewName { get; set; }
		public string ReviewKey { get; set; }

        public string Priority { get; set; }

		/// <summary>
		/// These three dates are independent of Status, and nothing in this class keeps them
		/// consistent with it or with each other.
		/// </summary>
		public DateTime? DateOrderReviewed { get; set; }
		public DateTime? DateOrderApproved { get; set; }
		public DateTime? DateOrderRejected { get; set; }
		public TestOrderStatus Status { get; set; }
		/// <summary>
		/// Enum.ToString returns the member name, for example the name of the current status. If
		/// Status holds a value with no named member, it returns that number as text.
		/// </summary>
		public string StatusString => Status.ToString();


		public string CreatedByTitle { get; set; }
		public string CreatedByEmail { get; set; }
		public string CreatedByPhoneMain { get; set; }
		/// <summary>
		/// Stored as plain text. Nothing in this class parses it or converts it using
		/// UserLocalTimezoneId.
		/// </summary>
		public string UserLocalTime { get; set; }
		public string UserLocalTimezoneId { get; set; }
		/// <summary>
		/// Resolved on every access with no caching. A null or empty id returns null. A non-empty
		/// id that the system does not know makes FindSystemTimeZoneById throw
		/// TimeZoneNotFoundException instead of returning null.
		/// </summary>
		public TimeZoneInfo UserLocalTimezoneInfo
		{
			get {
				TimeZoneInfo sourceTimeZone = null;
				if (!string.IsNullOrEmpty(UserLocalTimezoneId))
				{
					sourceTimeZone = TimeZoneInfo.FindSystemTimeZoneById(UserLocalTimezoneId);
				}
                return sourceTimeZone;
			}
		}

        /// <summary>
        /// Facility data is held as individual strings on the order, so reading an address or
        /// contact needs no further lookup. FacilityKey, FacilityLimsKey and FacilityLimsId are
        /// three separate identifier fields.
        /// </summary>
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

        // Extra facility fields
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

		/// <summary>
		/// Eighty fixed, numbered string slots. No code in this class links them to Items or checks
		/// how many of them are filled.
		/// </summary>
		public string OrderItem1 { get; set; }
		public string OrderItem2 { get; set; }
		public string OrderItem3 { get; set; }
		public string OrderItem4 { get; set; }
		public string OrderItem5 { get; set; }
		public string OrderItem6 { get; set; }
		public string OrderItem7 { get; set; }
		public string OrderItem8 { get; set; }
		public string OrderItem9 { get; set; }
		public string OrderItem10 { get; set; }
		public string OrderItem11 { get; set; }
		public string OrderItem12 { get; set; }
		public string OrderItem13 { get; set; }
		public string OrderItem14 { get; set; }
		public string OrderItem15 { get; set; }
		public string OrderItem16 { get; set; }
		public string OrderItem17 { get; set; }
		public string OrderItem18 { get; set; }
		public string OrderItem19 { get; set; }
		public string OrderItem20 { get; set; }
		public string OrderItem21 { get; set; }
		public string OrderItem22 { get; set; }
		public string OrderItem23 { get; set; }
		public string OrderItem24 { get; set; }
		public string OrderItem25 { get; set; }
		public string OrderItem26 { get; set; }
		public string OrderItem27 { get; set; }
		public string OrderItem28 { get; set; }
		public string OrderItem29 { get; set; }
		public string OrderItem30 { get; set; }
		public string OrderItem31 { get; set; }
		public string OrderItem32 { get; set; }
		public string OrderItem33 { get; set; }
		public string OrderItem34 { get; set; }
		public string OrderItem35 { get; set; }
		public string OrderItem36 { get; set; }
		public string OrderItem37 { get; set; }
		public string OrderItem38 { get; set; }
		public string OrderItem39 { get; set; }
		public string OrderItem40 { get; set; }
		public string OrderItem41 { get; set; }
		public string OrderItem42 { get; set; }
		public string OrderItem43 { get; set; }
		public string OrderItem44 { get; set; }
		public string OrderItem45 { get; set; }
		public string OrderItem46 { get; set; }
		public string OrderItem47 { get; set; }
		public string OrderItem48 { get; set; }
		public string OrderItem49 { get; set; }
		public string OrderItem50 { get; set; }
		public string OrderItem51 { get; set; }
		public string OrderItem52 { get; set; }
		public string OrderItem53 { get; set; }
		public string OrderItem54 { get; set; }
		public string OrderItem55 { get; set; }
		public string OrderItem56 { get; set; }
		public string OrderItem57 { get; set; }
		public string OrderItem58 { get; set; }
		public string OrderItem59 { get; set; }
		public string OrderItem60 { get; set; }
		public string OrderItem61 { get; set; }
		public string OrderItem62 { get; set; }
		public string OrderItem63 { get; set; }
		public string OrderItem64 { get; set; }
		public string OrderItem65 { get; set; }
		public string OrderItem66 { get; set; }
		public string OrderItem67 { get; set; }
		public string OrderItem68 { get; set; }
		public string OrderItem69 { get; set; }
		public string OrderItem70 { get; set; }
		public string OrderItem71 { get; set; }
		public string OrderItem72 { get; set; }
		public string OrderItem73 { get; set; }
		public string OrderItem74 { get; set; }
		public string OrderItem75 { get; set; }
		public string OrderItem76 { get; set; }
		public string OrderItem77 { get; set; }
		public string OrderItem78 { get; set; }
		public string OrderItem79 { get; set; }
		public string OrderItem80 { get; set; }

        /// <summary>
        /// Not initialised here, so it stays null until assigned. Callers must check before
        /// enumerating it or adding to it.
        /// </summary>
        public List<SupplyItem> Items { get; set; }

        public string AlternativePhone { get; set; }
        public string AlternativePhoneFax { get; set; }

        /// <summary>
        /// Like Items, this list stays null until a caller assigns one.
        /// </summary>
        public List<string> TrackingNumbers { get; set; }
        /// <summary>
        /// Unlike the other dates this one is not nullable, so an order that has never shipped
        /// reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DateShipped { get; set; }
    }
}
