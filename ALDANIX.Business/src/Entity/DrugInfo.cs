/*
 * Drug lookup record holding name, category, description and a flag for common drugs.
 */
namespace ALDANIX.Business.Entity
{
    public class DrugInfo : EntityRecord
    {
        public string Name { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public bool IsCommon { get; set; }
    }
}
