using System;
using ALDANIX.Business.Journals;

namespace ALDANIX.Business.Entity
{
    public class AuditTrailInfo: EntityRecord
    {
        /// <summary>
        /// The prefix tags audit-trail records.
        /// </summary>
        public override string Prefix { get { return "AUD"; } }
        /// <summary>
        /// These are plain settable strings; nothing here checks that Action is one of the listed
        /// values.
        /// </summary>
        public string UserName { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// here, we define Action = Add | Edit | Inactivate | Approve
        /// and Data property contains summary as a json string format.
        /// for "Approve" action, the data would be a string like "<prev state>|<new state>". 
        /// </summary>
        public string Data { get; set; }
    }
}
