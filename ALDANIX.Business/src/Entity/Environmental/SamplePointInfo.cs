/*
 * Holds one sample point as a flat set of settable properties on top of EntityRecord. It has no
 * logic of its own, so any checks or defaults beyond the language's must come from the code that
 * fills or reads it. It gathers identity, grouping, modification data, customer and product
 * details, equipment and fluid data, concentration limits and reporting settings.
 */
using System;

namespace ALDANIX.Business.Entity.Environmental
{
	public class SamplePointInfo : EntityRecord
	{
		public string Identity { get; set; }

		public string GroupId { get; set; }

		public string PointLocation { get; set; }

		public string SampleType { get; set; }

		public string Description { get; set; }

		/// <summary>
		/// Nullable, so the value can be absent instead of defaulting to DateTime.MinValue.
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

		/// <summary>
		/// Nullable for the same reason as ModifiedOn.
		/// </summary>
		public DateTime? DateSystemCharged { get; set; }

		public string TestPackage { get; set; }

		public int SystemCapacity { get; set; }

		public string SystemCapacityUnits { get; set; }

		public string SystemOperation { get; set; }

		public string MachineMaterial { get; set; }

		public string FiltrationTypeSpecification { get; set; }

		public string ToolType { get; set; }

		/// <summary>
		/// Defaults to 0, as does MaximumConcentration; the two are set separately and this class
		/// never compares them.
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

		public int SampleFrequencyWeeks { get; set; }

		public string ReportType { get; set; }

		public bool ActiveStatus { get; set; }
	}
}
