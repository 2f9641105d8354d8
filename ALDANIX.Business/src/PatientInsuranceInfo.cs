/*
 * Links a patient to an insurance provider by key and records policy, group, subscriber,
 * cost-share and insured-party details, along with approval and retirement information.
 */
using MessagePack;
using System;

namespace ALDANIX.Business
{
    public class PatientInsuranceInfo : EntityRecord
    {
        public string PatientKey { get; set; }

        public string InsuranceProviderKey { get; set; }

        public string ApprovedBy { get; set; }

        /// <summary>
        /// DateStarted, DateExpired, DateRetired and InjuryDate are nullable, and null means the
        /// date is not recorded.
        /// </summary>
        public DateTime? DateStarted { get; set; }

        public DateTime? DateExpired { get; set; }

        public DateTime? DateRetired { get; set; }

        public DateTime? InjuryDate { get; set; }

        public string RetiredBy { get; set; }

        public bool IsPrimary { get; set; }

        public string InsuranceType { get; set; }

        public string Status { get; set; }

        public string Name { get; set; }

        public string CompName { get; set; }

        public string Code { get; set; }

        public string Category { get; set; }

        public string Type { get; set; }

        public string GroupNumber { get; set; }

        public string SubscriberNumber { get; set; }

        public string PolicyId { get; set; }

        /// <summary>
        /// Deductable and CoPay are text, not numbers, so any arithmetic on them needs parsing
        /// first.
        /// </summary>
        public string Deductable { get; set; }

        public string CoPay { get; set; }

        public string InsuredName { get; set; }

        public string RelationshipToInsured { get; set; }

        public string Comment { get; set; }
    }
}
