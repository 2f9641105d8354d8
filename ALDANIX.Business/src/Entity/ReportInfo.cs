/*
 * Plain data holders for a report record: ReportInfo extends EntityRecord with the key of the
 * entity it is attached to, file content or storage location, visibility lists and a log of
 * ReportAction entries, while TempLink pairs a key with a shared-report key and an expiry time.
 * Beyond construction defaults and the computed IsPortalReport flag, the types hold no logic.
 */
using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Entity
{
    public class ReportInfo:EntityRecord
    {
        public string AttachedToKey { get; set; }
        public string AttachedToLimsKey { get; set; }
        public string AttachedToEntity { get; set; }
        /// <summary>
        /// Defaults to the local time at which the object is constructed, so a record built without
        /// setting it appears received at creation.
        /// </summary>
        public DateTime DateReceived { get; set; } = DateTime.Now;
        public string ExternalKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Grouping { get; set; } //grout a free-text field that will be determined at the Bench level
        public string TypeOfReport { get; set; }
        /// <summary>
        /// Compares a lower-cased copy of TypeOfReport, so "Original" and "ORIGINAL" both yield
        /// true; a null TypeOfReport makes every comparison false.
        /// </summary>
        public bool IsPortalReport => TypeOfReport?.ToLower() == "accessioning" ||
                                      TypeOfReport?.ToLower() == "original" ||
                                      TypeOfReport?.ToLower() == "attachment";
        public byte[] AttachmentFileBytes { get; set; }
        public string StorageLocation { get; set; }
        public bool IsOld { get; set; } = false;
        public string FileType { get; set; }
        public string Outcome { get; set; }
        public List<string> ViewByUsers { get; set; } = new List<string>();
        public List<string> ViewByFacilities { get; set; } = new List<string>();
        public bool IsLatest { get; set; } //used for amended & supplemental reports
        public List<ReportAction> Actions { get; set; } = new List<ReportAction>();
        public string FacilityKey { get; set; }
        public override string ToString()
        {
            return "Report Info - " + AttachedToKey;
        }
    }

    public class ReportAction
    {
        public string UserName { get; set; }
        public DateTime Stamp { get; set; }
        public string Action { get; set; }
    }

    public class TempLink
    {
        public string Key { get; set; }
        public string ShareReportKey { get; set; }
        public DateTime DateExpired { get; set; }
    }
}
