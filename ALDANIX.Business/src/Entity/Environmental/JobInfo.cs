using System;
using System.Collections.Generic;

using Newtonsoft.Json;

namespace ALDANIX.Business.Entity.Environmental
{
    public class JobInfo: EntityRecord
    {
        public string Name { get; set; }
        /// <summary>
        /// Normalized container group name
        /// </summary>
        public string FacilityKey { get; set; }
        /// <summary>
        /// Containing group name, also known as the "customer" in LIMS
        /// </summary>
        public string FacilityLimsId { get; set; }
        /// <summary>
        /// Task name associated with the sample, also known as "project" in LIMS
        /// </summary>
        public string FacilityName { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public DateTime? DateAuthorized { get; set; }
        public DateTime? DateCreated { get; set; }
        public DateTime? DateReceived { get; set; }
        public DateTime? DateStarted { get; set; }
        public DateTime? DateCompleted { get; set; }
        public string Submitter { get; set; }
        /// <summary>
        /// Plain int with no bounds check; zero is what an unset value reads as.
        /// </summary>
        public int NumberOfSamples { get; set; }
        /// <summary>
        /// Starts empty rather than null, so callers can add reports at once, though a setter may
        /// still assign null.
        /// </summary>
        public Dictionary<string, string> Reports { get; set; } = new Dictionary<string, string>();
        public string Group { get; set; }
        public string Template { get; set; }
        public string AuthorizedBy { get; set; }
        public string AuthorizationNotes { get; set; }
        public string Lot { get; set; }
        public string PurchaseOrder { get; set; }
        /// <summary>
        /// True only when Reports is non-null and holds at least one entry; a null dictionary
        /// yields false because the lifted comparison with null is false.
        /// </summary>
        public bool HasReports { get { return Reports?.Count > 0; } }
        /// <summary>
        /// New jobs default to private, so access must be opened explicitly.
        /// </summary>
        public bool IsPrivate { get; set; } = true;
        public string Password { get; set; }
        public bool HasQRCode { get; set; }
    }
}
