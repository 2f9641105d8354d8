/*
 * Record for a file attached to another record, identified by entity name and key, carrying the
 * file's name, extension, description, storage location and raw bytes.
 */
namespace ALDANIX.Business.Entity
{
    public class AttachmentInfo: EntityRecord
    {
        public override string Prefix { get { return "ATT"; } }
        public string AttachedToEntity { get; set; }
        public string AttachedToKey { get; set; }
        public string FileName { get; set; }
        public string FileExtension { get; set; }
        public string Description { get; set; }
        public string StorageLocation { get; set; }
        public byte[] AttachmentFileBytes { get; set; }

        public AttachmentInfo() { }
    }
}
