/*
 * Facility record, serialized by MessagePack with property names as keys, holding address,
 * contact, HL7, lab type and identifier details plus who created it. Its prefix is fixed, and its
 * default contact is built from two name fields rather than stored.
 */
using ALDANIX.Business.Enums;
using MessagePack;

namespace ALDANIX.Business
{
    [MessagePackObject(true)]
    public class FacilityInfo : EntityRecord
    {
        /// <summary>
        /// Only the getter is overridden, so the inherited setter still accepts a value, but reads
        /// always return "FID".
        /// </summary>
        public override string Prefix { get { return "FID"; } }

        public string Name { get; set; }

        public string GroupId { get; set; }

        public string LimsId { get; set; }

        public string Address { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string County { get; set; }

        public string Country { get; set; }

        /// <summary>
        /// Read-only and built as "last, first": last "Doe" and first "Jane" give "Doe, Jane", and
        /// with both unset the result is ", ".
        /// </summary>
        public string DefaultContact
        {
            get
            {
                return $"{DefaultContactLastName}, {DefaultContactFirstName}";
            }
        }

        public string DefaultContactLastName { get; set; }

        public string DefaultContactFirstName { get; set; }

        public string PhoneMain { get; set; }

        public string PhoneFax { get; set; }

        public string Email { get; set; }

        public string Category { get; set; }

        public string Department { get; set; }

        public string ZALRIRIXName { get; set; }

        public string ZALRIRIXOther { get; set; }

        public string HL7Id { get; set; }

        public string HL7PdfKey { get; set; }

        public string LabType { get; set; }

        public string LabTypeOther { get; set; }

        public string LabTypeNumber { get; set; }

        public string Owner { get; set; }

        public string ParentOrganization { get; set; }

        public string Pob { get; set; }

        public string Printer { get; set; }

        public string ProviderType { get; set; }

        public string Status { get; set; }

        public string Url { get; set; }

        public string VmdPath { get; set; }

        public string AgencyNumber { get; set; }

        public string HAICoordinatorID { get; set; }

        public string FacilityType { get; set; }

        public string FacilityTypeOther { get; set; }

        public string Npi { get; set; }

        public string CliaNumber { get; set; }

        public string CreatedByKey { get; set; }

        public string CreatedByName { get; set; }

        public string Program { get; set; }

        public string Title { get; set; }

        public bool IsPublicHealthOfficial { get; set; }

        /// <summary>
        /// Fully qualified because inside this class the simple name FacilityType resolves to the
        /// string property above, not to the enum type.
        /// </summary>
        public ALDANIX.Business.Enums.FacilityType InternalType { get; set; }
    }
}
