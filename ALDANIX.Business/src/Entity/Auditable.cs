/*
 * Marker attributes: one flags auditing, optionally requiring approval (default false); the other
 * marks no journal.
 */
using System;

namespace ALDANIX.Business.Entity
{
    public class Auditable: Attribute
    {
        public bool RequireApproval;
        public Auditable(bool requireApproval = false)
        {
            this.RequireApproval = requireApproval;
        }
    }

    public class NoJournal : Attribute { }
}
