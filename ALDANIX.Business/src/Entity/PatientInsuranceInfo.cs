/*
 * Links a patient to an insurance provider, holding coverage dates, policy and policy holder
 * details, address, cost fields and the insured person's name. Apart from InsuredFullName it only
 * stores values; Prefix is overridden with "PIS".
 */
using System;
using ALDANIX.Business.Enums;

namespace ALDANIX.Business.Entity
{
    public class PatientInsuranceInfo : EntityRecord
    {
        public override string Prefix => "PIS";

        public string PatientKey { get; set; }

        public string InsuranceProviderKey { get; set; }


        public string ApprovedBy { get; set; }
        public DateTime? DateStarted { get; set; }
        public DateTime? DateExpired { get; set; }
        public DateTime? DateRetired { get; set; }

        public DateTime? InjuryDate { get; set; }

        public string RetiredBy { get; set; }

        /// <summary>
        /// Plain flag; nothing in this class keeps it to a single record per patient.
        /// </summary>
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

        public string PolicyHolderLastName { get; set; }
        public string PolicyHolderFirstName { get; set; }
        public string PolicyHolderMiddleName { get; set; }
        public string PolicyHolderEmail { get; set; }
        public string PolicyHolderEmployer { get; set; }

        public DateTime? PolicyHolderDateOfBirth { get; set; }
        public string PolicyHolderSSN { get; set; }
        public string PolicyHolderDriverLicense { get; set; }


        public string Address { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string County { get; set; }


        /// <summary>
        /// Deductable and CoPay are held as text, not numbers, so any arithmetic on them needs
        /// parsing first.
        /// </summary>
        public string Deductable { get; set; }
        public string CoPay { get; set; }

        /// <summary>
        /// Falls back to InsuredName only when both last and first names are empty. If just one is
        /// set, the comma still appears: last name "Doe" with no first name gives "Doe, ", and
        /// "Doe" with "Jane" gives "Doe, Jane".
        /// </summary>
        public string InsuredFullName =>
            string.IsNullOrEmpty(InsuredLastName) && string.IsNullOrEmpty(InsuredFirstName)
                ? InsuredName
                : InsuredLastName + ", " + InsuredFirstName;

        public string InsuredName { get; set; }

        public string InsuredLastName { get; set; }

        public string InsuredFirstName { get; set; }

        public string RelationshipToInsured { get; set; }

        public string RelationshipToInsuredOther { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// Typed as PortalStatus, while Status above is free text.
        /// </summary>
        public PortalStatus InternalStatus { get; set; }

        public string MedicaidNumber { get; set; }
        public string MedicareNumber { get; set; }
        public string InsuranceProviderName { get; set; }
        public string IDNumber { get; set; }
    }
}
