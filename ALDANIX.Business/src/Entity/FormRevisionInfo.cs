using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Entity
{
    /// <summary>
    /// We want to give the user enough information to reconstitute a history
    /// Use this as part of the versioned form
    /// </summary>
    public class FormRevisionInfo
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Entity { get; set; }
        /// <summary>
        /// Nothing here ties RevisionNumber to its position in FormInfo.Revisions.
        /// </summary>
        public int RevisionNumber { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Stamp has no default and stays DateTime.MinValue unless it is set.
        /// </summary>
        public DateTime Stamp { get; set; }
        public string ByUserKey { get; set; }
        public string ByUserFullName { get; set; }
        public List<string> TagList { get; set; } = new List<string>();
        public string FormString { get; set; }
        public string ModelKey { get; set; }
        public object SubmissionConditions { get; set; }
        // Note: LastModified is not a part of the revision as it is a property to
        // help with the search results.  Revision stamps are more detailed.
    }
}
