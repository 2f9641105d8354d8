/*
 * Pairs a list of audit trail entries with a separately set total item count.
 */
using System.Collections.Generic;

using ALDANIX.Business.Entity;

namespace ALDANIX.AdminApplication {
    /// <summary>
    /// The Audit Data Results
    /// </summary>
    public class AuditDataResults {
        public long TotalItems { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null, so entries can be added immediately.
        /// </summary>
        public List<AuditTrailInfo> Data { get; set; } = new List<AuditTrailInfo>();
    }
}
