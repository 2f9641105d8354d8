/*
 * Describes one sampling point as a flat, MessagePack-serializable record derived from
 * EntityRecord. It covers the point's customer, equipment, fluid, test package and reporting
 * settings. It carries no behaviour; other code sets and reads every value directly.
 */
using ALDANIX.Business;
using MessagePack;
using System;

namespace ALDANIX.Business
{
    /// <summary>
    /// Keys are taken from property names, so renaming any property here changes its serialized
    /// key.
    /// </summary>
    [MessagePackObject(true)]
    public class SamplePointInfo : EntityRecord
    {
        public string Identity { get; set; }
        public string GroupId { get; set; }
        public string PointLocation { get; set; }
        public string SampleType { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Null means no modification time has been recorded.
        /// </summary>
        public DateTime? ModifiedOn { get; set; }
        public string ModifiedBy { get; set; }
        public bool Modifiable { get; set; }
        public bool Removeflag { get; set; }
        public string Name { get; set; }
        public bool HasAttachments { get; set; }

        public string CustomerMlp { get; set; }
        public string Customer { get; set; }
        public string CustomerSystemId { get; set; }
        public string Product { get; set; }
        public string ReportedProductName { get; set; }
        public DateTime? DateSystemCharged { get; set; }
        public string TestPackage { get; set; }
        public int SystemCapacity { get; set; }
        public string SystemCapacityUnits { get; set; }
        public string SystemOperation { get; set; }
        public string MachineMaterial { get; set; }
        public string FiltrationTypeSpecification { get; set; }
        public string ToolType { get; set; }
        /// <summary>
        /// The two concentration bounds are independent doubles that default to 0; their ordering
        /// is not checked here.
        /// </summary>
        public double MinimumConcentration { get; set; }
        public double MaximumConcentration { get; set; }
        public string ChemistOwner { get; set; }
        public string People { get; set; }
        public string PurposeOfLsr { get; set; }
        public string Manufacturer { get; set; }
        public int CopiesDistribution { get; set; }
        public string SampleTemplate { get; set; }
        public string EquipmentDescription { get; set; }
        public string EquipmentType { get; set; }
        public string EquipmentModel { get; set; }
        public string EquipmentSerialNumber { get; set; }
        public string FluidName { get; set; }
        public string ApplicationNotes { get; set; }
        /// <summary>
        /// Integer count that reads as 0 when unset.
        /// </summary>
        public int SampleFrequencyWeeks { get; set; }
        public string ReportType { get; set; }
        /// <summary>
        /// Set directly; it is not derived from Removeflag or Modifiable.
        /// </summary>
        public bool ActiveStatus { get; set; }
    }
}
