/*
 * Physician contact record tied to a facility through FacilityKey, overriding Prefix with "PHY"
 * and adding a derived full name and debug text.
 */
namespace ALDANIX.Business.Entity
{
    public class PhysicianInfo : EntityRecord
    {
        public override string Prefix => "PHY";

        /// <summary>
        /// Name "Jane Doe" with FacilityKey "F1" gives "PhysicianInfo - Jane Doe (F1)"; it uses
        /// Name, not FullName.
        /// </summary>
        public override string ToString()
        {
            return $"PhysicianInfo - {Name} ({FacilityKey})";
        }
        
        public string Name { get; set; }

        /// <summary>
        /// The getter falls back to Name only when both parts are empty; assignments are dropped,
        /// so a loaded value never differs from the computed one.
        /// </summary>
        public string FullName
        {
            get =>
                string.IsNullOrEmpty(LastName) && string.IsNullOrEmpty(FirstName) ? Name : LastName + ", " + FirstName;
            set
            {
                //ignore from db
            }
        }

        public string LastName { get; set; }

        public string FirstName { get; set; }

        public string ContactType { get; set; }

        public string DeliveryType { get; set; }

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

        public string LimsId { get; set; }
    }
}
