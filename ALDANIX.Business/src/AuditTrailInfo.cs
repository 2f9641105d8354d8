/*
 * Audit trail record, serialized by MessagePack with property names as keys, that stamps itself
 * with the current UTC time when constructed.
 */
using MessagePack;
using System;

namespace ALDANIX.Business
{
    [MessagePackObject(true)]
    public class AuditTrailInfo : EntityRecord
    {
        public string UserName { get; set; }

        public string Action { get; set; }

        public object Data { get; set; }

        public AuditTrailInfo()
        {
            Stamp = System.DateTime.UtcNow;
        }
    }
}
