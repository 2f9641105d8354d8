using ALDANIX.Business.Enums;
using System;
using System.Collections.Generic;

namespace ALDANIX.Business
{
    /// <summary>
    /// Report record; DateReceived defaults to the local time of creation, unlike the UTC stamp
    /// used in AuditTrailInfo.
    /// </summary>
    public class ReportInfo : EntityRecord
    {
        public string AttachedToKey { get; set; }

        public string AttachedToLimsKey { get; set; }

        public string AttachedToEntity { get; set; }

        public string ExternalKey { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string TypeOfReport { get; set; }

        /// <summary>
        /// Local time, not UTC, so values made on different servers can differ by time zone.
        /// </summary>
        public DateTime DateReceived { get; set; } = System.DateTime.Now;

        /// <summary>
        /// Starts empty, not null.
        /// </summary>
        public List<string> ViewByUsers { get; set; } = new List<string>();

        /// <summary>
        /// File content held in memory; it may be null when StorageLocation is used instead.
        /// </summary>
        public byte[] AttachmentFileBytes { get; set; }

        /// <summary>
        /// Gets or Sets the where this file is located.
        /// it can be a folder path for a UNC Path. A network location
        /// query string or Api Address.
        /// </summary>
        public string StorageLocation { get; set; }

        public string FileType { get; set; }
    }
}
