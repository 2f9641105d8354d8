using MessagePack;
using Newtonsoft.Json;

namespace ALDANIX.Business.Entity.Vermont
{
    /// <summary>
    /// A contact record whose fields are all free-form strings; no field is validated or required
    /// here.
    /// </summary>
    public class ContactInfo : EntityRecord
    {
        /// <summary>
        /// Prefix overrides the EntityRecord member to tag contact records with "CNT"; changing it
        /// changes how these records are marked by the base type.
        /// </summary>
        public override string Prefix => "CNT";

        public override string ToString()
        {
            // Builds on FullName and FacilityKey, so a contact with no name shows its Npi here,
            // and empty parentheses when FacilityKey is unset.
            return $"ContactInfo - {FullName} ({FacilityKey})";
        }

        /// <summary>
        /// FullName falls back to Npi only when both LastName and FirstName are null or empty, and
        /// that Npi may itself be null. If either name part is set, the "Last, First" format is
        /// used, so a missing half leaves a stray comma and space, e.g. "Smith, " when only
        /// LastName is given.
        /// </summary>
        public string FullName =>
            string.IsNullOrEmpty(LastName) && string.IsNullOrEmpty(FirstName)
            ? Npi
            : string.Format("{0}, {1}", LastName, FirstName);

        /// <summary>
        /// Last Name for individuals
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        ///  First Name for individuals
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// Contact: Provider
        /// Internal Contact: Preferred Contact Method
        /// </summary>
        public string ContactType { get; set; }

        /// <summary>
        /// Contact: Email only
        /// </summary>
        public string DeliveryType { get; set; }

        /// <summary>
        /// Title of individual contact
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Address: Line 1
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// Address: Line 2
        /// </summary>
        public string Address2 { get; set; }
        /// <summary>
        /// Address: City
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// Address: State
        /// </summary>
        public string State { get; set; }
        /// <summary>
        /// Address: Zip
        /// </summary>
        public string ZipCode { get; set; }
        /// <summary>
        /// Address: Country
        /// </summary>
        public string Country { get; set; }
        /// <summary>
        /// Phone: Main
        /// </summary>
        public string PhoneMain { get; set; }
        /// <summary>
        /// Phone: Secondary
        /// </summary>
        public string PhoneSecondary { get; set; }
        /// <summary>
        /// Phone: Fax
        /// </summary>
        public string PhoneFax { get; set; }
        /// <summary>
        /// Email address
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Provider ID: National Provider ID # (NPI)
        /// </summary>
        public string Npi { get; set; }

        /// <summary>
        /// Site ID: Client Account # (CAN)
        /// </summary>
        public string FacilityKey { get; set; }

        /// <summary>
        /// Provider ID: Provider ID in LIMS system
        /// </summary>
        public string LimsId { get; set; }

        /// <summary>
        /// Contact Status
        /// </summary>
        public string Status { get; set; }
    }
}
