/*
 * Plain drug record on top of EntityRecord, with a flag that marks common drugs.
 */
namespace ALDANIX.Business
{
    public class DrugInfo : EntityRecord
    {
        public string Name { get; set; }

        public string Category { get; set; }

        public string Description { get; set; }

        public bool IsCommon { get; set; }
    }
}
