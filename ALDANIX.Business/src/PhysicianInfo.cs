/*
 * Physician record linked to a facility by FacilityKey, with NPI, address and contact fields.
 */
namespace ALDANIX.Business
{
    public class PhysicianInfo : EntityRecord
    {
        /// <summary>
        /// Reads always return "PHY", because the getter-only override ignores any value set
        /// through the base setter.
        /// </summary>
        public override string Prefix { get { return "PHY"; } }

        /// <summary>
        /// Name is stored separately from LastName and FirstName, and nothing here keeps them in
        /// step.
        /// </summary>
        public string Name { get; set; }

        public string LastName { get; set; }

        public string FirstName { get; set; }

        public string Title { get; set; }

        public string Address { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public string PhoneMain { get; set; }

        public string PhoneSecondary { get; set; }

        public string PhoneFax { get; set; }

        public string Email { get; set; }

        public string Npi { get; set; }

        public string FacilityKey { get; set; }
    }
}
