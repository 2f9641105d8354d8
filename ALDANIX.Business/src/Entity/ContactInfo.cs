/*
 * A contact record with name, address, phones, NPI, the facility key it belongs to, statuses and
 * associated model names. FullName builds a "Last, First" label and falls back to the NPI when
 * both name parts are empty. ToString reuses FullName together with the facility key.
 */
using ALDANIX.Business.Enums;
using System.Collections.Generic;

namespace ALDANIX.Business.Entity
{
    public class ContactInfo: EntityRecord
    {
        public override string Prefix { get { return "CNT"; } }
        public override string ToString()
        {
            return "ContactInfo - " + this.FullName + " (" + this.FacilityKey + ")";
        }
        /// <summary>
        /// Example: last name "Lee" with no first name gives "Lee, ". When both parts are null or
        /// empty it returns Npi, which may itself be null.
        /// </summary>
        public string FullName
        {
            get
            {
                if (string.IsNullOrEmpty(this.LastName) && string.IsNullOrEmpty(this.FirstName))
                {
                    return Npi;
                }

                return this.LastName + ", " + this.FirstName;
            }
        }

        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string Suffix { get; set; }
        public string ContactType { get; set; }
        public string DeliveryType { get; set; }
        public string Title { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string County { get; set; }
        public string PhoneMain { get; set; }
        public string PhoneSecondary { get; set; }
        public string PhoneFax { get; set; }
        public string Email { get; set; }
        public string Npi { get; set; }
        //FacilityKey: FacilityInfo.SubmitterFacilityKey
        public string FacilityKey { get; set; }
        public string LimsId { get; set; }
        public string Status { get; set; }
        public string ProviderFacilityName { get; set; }
        /// <summary>
        /// InternalStatus is the PortalStatus enum, kept apart from the free-text Status.
        /// </summary>
        public PortalStatus InternalStatus { get; set; }
        public string Credentials { get; set; }
        public string Gender { get; set; }
        public string Specialty { get; set; }
        public string PracticeName { get; set; }
        /// <summary>
        /// Starts empty, so additions need no null check.
        /// </summary>
        public List<string> AssociatedModels { get; set; } = new List<string>();
    }
}
