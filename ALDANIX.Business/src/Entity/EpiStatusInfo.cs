/*
 * Review status entry for one Epi state code, pairing a display name with an EpiReviewStatus
 * value.
 */
using ALDANIX.Business.Enums;
using System;

namespace ALDANIX.Business.Entity
{
    [Serializable]
    public class EpiStatusInfo : EntityRecord
    {
        public string Name { get; set; }
        public string StateCode { get; set; }   // from EpiStateInfo
        public EpiReviewStatus Status { get; set; }
    }
}
