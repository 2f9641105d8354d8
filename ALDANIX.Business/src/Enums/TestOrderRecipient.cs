/*
 * Who can receive a test order; each Display name repeats the member name, and values run from
 * zero to three in order.
 */
using System.ComponentModel.DataAnnotations;

namespace ALDANIX.Business.Enums
{
    public enum TestOrderRecipient
    {
        [Display(Name = "Submitter")]
        Submitter,

        [Display(Name = "PublicHealthOfficial")]
        PublicHealthOfficial,

        [Display(Name = "CollectionFacility")]
        CollectionFacility,

        [Display(Name = "LabContact")]
        LabContact
    }
}
