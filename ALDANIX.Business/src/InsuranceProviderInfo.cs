/*
 * Insurance provider record in the Entity namespace, with address, contact and status fields on
 * top of EntityRecord.
 */
namespace ALDANIX.Business.Entity
{
    public class InsuranceProviderInfo : EntityRecord
    {
        /// <summary>
        /// This is a getter-only override, so reads always return "INS" even if a value is assigned
        /// through the inherited setter.
        /// </summary>
        public override string Prefix { get { return "INS"; } }

        public string Name { get; set; }

        public string Address { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public string County { get; set; }

        public string Category { get; set; }

        /// <summary>
        /// Stored directly as a string, unlike FacilityInfo, which builds its default contact from
        /// name parts.
        /// </summary>
        public string DefaultContact { get; set; }

        public string PhoneMain { get; set; }

        public string PhoneFax { get; set; }

        public string PhoneSecondary { get; set; }

        public string Email { get; set; }

        public string InsuranceType { get; set; }

        public string Status { get; set; }

        public string Url { get; set; }
    }
}
