/*
 * Two small carriers: an entity name with its grid columns, and a pairing of an entity's ALDANIX
 * key with a client-side key.
 */
using ALDANIX.Business.DataRequest;
using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Entity
{
    [Serializable]
    public class EntityInfo
    {
        public string Name { get; set; }
        /// <summary>
        /// To avoid circular dependency
        /// </summary>
        public IEnumerable<GridColumnInfo> Fields { get; set; }
    }

    public class EntityItemKeyInfo
    {
        public string EntityName { get; set; }
        public string ClientName { get; set; }
        public string ALDANIXKey { get; set; }
        public string ClientKey { get; set; }
        /// <summary>
        /// Example: entity "Drug" and key "K1" give "000-Drug-SetClientKey-K1".
        /// </summary>
        public string Title
        {
            get
            {
                return "000-" + EntityName + "-SetClientKey-" + ALDANIXKey;
            }
        }
        public string SyncFileLocation { get; set; }
    }
}
