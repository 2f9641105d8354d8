using ALDANIX.Business.Enums;
using System;

namespace ALDANIX.Business.Entity
{
    /// <summary>
    /// Priority for NNDS state code
    /// </summary>
    [Serializable]
    public class EpiPriorityInfo : EntityRecord
    {
        public string Name { get; set; }
        /// <summary>
        /// This holds the code of an EpiStateInfo.
        /// </summary>
        public string StateCode { get; set; }   // from EpiStateInfo
    }
}
