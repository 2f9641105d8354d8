/*
 * Comment text tied to another record by entity name and key. The constructor sets the inherited
 * Stamp to the current UTC time, and LastModified stays null until it is set.
 */
using System;

namespace ALDANIX.Business.Entity
{
    /// <summary>
    /// CommentInfo is not an Auditable
    /// </summary>
    [Serializable]
    public class CommentInfo: EntityRecord
    {
        public override string Prefix { get { return "COM"; } }
        public string AttachedToKey { get; set; }
        public string AttachedToEntity { get; set; }
        public string Comment { get; set; }
        public DateTime? LastModified { get; set; }

        public CommentInfo()
        {
            Stamp = DateTime.UtcNow;
        }
    }
}
