using MessagePack;
using System;

namespace ALDANIX.Business
{

    /// <summary>
    /// Contractless MessagePack base: derived records serialize their public properties by name.
    /// </summary>
    [MessagePackObject(true)]
    public abstract class EntityRecord
    {
        /// <summary>
        /// Read-only full type name of the runtime class, for example "ALDANIX.Business.FacilityInfo"
        /// for a FacilityInfo.
        /// </summary>
        public string EntityRecordType
        {
            get { return (GetType()).ToString(); }
        }

        /// <summary>
        /// Primary Key of this Entity
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// What is the LIMS key if it is associated with an item in LIMS
        /// </summary>
        public string LimsKey { get; set; }

        /// <summary>
        /// Keeps track of the prefix used for mapping from one database to another
        /// OR for display reasons. DO NOT use this as the actual key, but rather
        /// as a hint. Can be anything from "FID", to "BACT" to "PHY" to "SP" to "PCTRL"
        /// </summary>
        public virtual string Prefix { get; set; }

        /// <summary>
        /// Stored as given; this class never derives it from Key.
        /// </summary>
        public string KeyEncoded { get; set; }

        /// <summary>
        /// Defaults to MinValue until a derived class or caller sets it.
        /// </summary>
        public DateTime Stamp { get; set; } = System.DateTime.MinValue;

    }
}
