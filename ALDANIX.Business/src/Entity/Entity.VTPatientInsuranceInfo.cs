/*
 * Carries one insurance entry for a patient: provider, policy numbers, the insured person, primary
 * flag, status and retirement details, with the record prefix fixed to "PIS".
 */
using System;

using ET = ALDANIX.Business.Enums;

namespace ALDANIX.Business.Entity
{
    public class VTPatientInsuranceInfo : EntityRecord
    {
        #region Prefix
        public override String Prefix
        {
            get { return "PIS"; }
        }
        #endregion
        #region Properties
        public String PatientKey { get; set; }
        public String ResponsibleParty { get; set; }
        public String MedicaidNumber { get; set; }
        public String InsuranceProviderName { get; set; }
        public String IDNumber { get; set; }
        public String GroupNumber { get; set; }
        /// <summary>
        /// Prefers the split name fields: if either is present the result is "Last, First", with a
        /// missing part left empty (a last name X alone gives "X, "). Only when both are null or
        /// empty does it fall back to InsuredName, which may itself be null.
        /// </summary>
        public String InsuredFullName
        {
            get
            {
                if (String.IsNullOrEmpty(InsuredLastName) && String.IsNullOrEmpty(InsuredFirstName))
                    return InsuredName;
                return InsuredLastName + ", " + InsuredFirstName;
            }
        }
        public String InsuredName { get; set; }
        public String InsuredLastName { get; set; }
        public String InsuredFirstName { get; set; }
        public String RelationshipToInsured { get; set; }
        public Boolean IsPrimary { get; set; }
        public String Status { get; set; }
        public String Comment { get; set; }
        public ET.PortalStatus InternalStatus { get; set; }
        public DateTime? DateRetired { get; set; }
        public String RetiredBy { get; set; }
        #endregion

    }
}
