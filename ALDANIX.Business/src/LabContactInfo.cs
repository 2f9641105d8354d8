/*
 * Lab contact person record tied to a facility by FacilityKey, with a fixed "LID" prefix and a
 * composed full name.
 */
namespace ALDANIX.Business.Entity
{
    public class LabContactInfo : EntityRecord
    {
        public override string Prefix { get { return "LID"; } }

        public string LastName { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        /// <summary>
        /// Built as "last, first middle": "Doe", "Jane" and "Q" give "Doe, Jane Q", and an empty
        /// middle name leaves a trailing space.
        /// </summary>
        public string FullName { get { return $"{LastName}, {FirstName} {MiddleName}"; } }


        public string Title { get; set; }

        public string Address { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string County { get; set; }

        public string PhoneMain { get; set; }

        public string PhoneSecondary { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public string FacilityKey { get; set; }
    }
}
