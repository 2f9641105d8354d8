/*
 * Entity record that adds a single Name property to EntityRecord.
 */
namespace ALDANIX.Business.Entity
{
    public class Language : EntityRecord
    {
        public string Name { get; set; }
    }
}
