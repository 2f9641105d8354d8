/*
 * Adds a parent facility name and a child facility count to a facility record, and fills the
 * inherited fields from an existing FacilityInfo either by reflection or by explicit assignments.
 */
using ALDANIX.Business.Entity;
using System.Linq;

namespace ALDANIX.AdminApplication.Forms
{
    public class FacilityInfoViewModel : FacilityInfo
    {
        public string ParentFacilityName{ get; set; }
        public int ChildFacilityCount { get; set; }

        public void CopyFrom(FacilityInfo facility)
        {
            // Reads writable properties of the argument's runtime type and writes each to the
            // same-named property here, sharing references.
            foreach (var prop in facility.GetType().GetProperties().Where(p => p.CanWrite))
            {
                GetType().GetProperty(prop.Name).SetValue(this, prop.GetValue(facility));
            }
        }

        public void DumbCopy(FacilityInfo facility)
        {
            // Copies only the listed properties; ParentFacilityName and ChildFacilityCount keep
            // their values.
            this.Key = facility.Key;
            this.Name = facility.Name;
            FacilityType = facility.FacilityType;
            Name = facility.Name;
            State = facility.State;
            Address = facility.Address;
            City = facility.City;
            County = facility.County;
            CreatedByName = facility.CreatedByName;
            LimsId = facility.LimsId;
            LabType = facility.LabType;
            Status = facility.Status;
            ParentFacilityKey = facility.ParentFacilityKey;
            InternalStatus = facility.InternalStatus;
            InternalType = facility.InternalType;
        }
    }
}
