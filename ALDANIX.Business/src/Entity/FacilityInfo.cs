/*
 * Holds a facility's identity, address, contacts, identifiers and portal state, plus failure
 * records with a timestamped message log. FacilityInfo derives read-only views from its stored
 * fields: a display name that falls back to the default contact, an NPI with non-digits stripped,
 * a combined NPI text, enum names as strings and a CLIA presence flag. FailureInfo collects
 * FailureLogInfo entries through AddToLog and flattens them with LogToString into one line per
 * entry.
 */
using ALDANIX.Business.Enums;
using ALDANIX.Business.Journals;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;

namespace ALDANIX.Business.Entity
{
    public class FacilityInfo : EntityRecord
    {
        #region Permissions data
        /// <summary>
        /// Defaults to true, so a new instance counts as sending unless this is set to false.
        /// </summary>
        public bool SendsToHIE { get; set; } = true;
        #endregion

        public override string ToString()
        {
            // Example: Name "Lab A", LimsId "L1" and Key "K" give "FacilityInfo - Lab A (L1) [K]".
            return "FacilityInfo - " + DisplayName + " (" + LimsId + ") [" + this.Key + "]";
        }

        public override string Prefix { get { return "FID"; } }

        public string Name { get; set; }
        public string SubmitterFacilityKey { get; set; }
        public string GroupId { get; set; }
        public string LimsId { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string County { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// With no Name this returns DefaultContact, which is an empty string, not null, when both
        /// contact name parts are empty.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (string.IsNullOrEmpty(Name))
                {
                    return this.DefaultContact;
                }
                return Name;
            }
        }
        public string DefaultContact
        {
            get
            {
                if (string.IsNullOrEmpty(this.DefaultContactLastName) && string.IsNullOrEmpty(this.DefaultContactFirstName))
                {
                    return "";
                }

                // A single empty part still keeps the comma; for example, last name "Lee" with no
                // first name gives "Lee, ".
                return this.DefaultContactLastName + ", " + this.DefaultContactFirstName;
            }
        }
        public string DefaultContactLastName { get; set; }
        public string DefaultContactFirstName { get; set; }
        public string PhoneMain { get; set; }
        public string PhoneFax { get; set; }
        public string Email { get; set; }
        public string Category { get; set; }
        public string Department { get; set; }
        public string ZALRIRIXName { get; set; }
        public string ZALRIRIXOther { get; set; }
        public string HL7Id { get; set; }
        public string HL7PdfKey { get; set; }
        public string LabType { get; set; }
        public string LabTypeOther { get; set; }
        public string LabTypeNumber { get; set; }
        public string Owner { get; set; }
        public string ParentOrganization { get; set; }
        public string Pob { get; set; }
        public string Printer { get; set; }
        public string ProviderType { get; set; }
        public string Status { get; set; }
        public string Url { get; set; }
        public string VmdPath { get; set; }
        public string AgencyNumber { get; set; }
        public string HAICoordinatorID { get; set; }
        public string FacilityType { get; set; }
        public string FacilityTypeOther { get; set; }
        /// <summary>
        /// NpiFull as display data
        /// </summary>
        public string Npi { get; set; }
        /// <summary>
        /// A null or empty Npi is returned as is; otherwise only the digits remain, so "123-456
        /// 7890" becomes "1234567890". The setter discards any value assigned.
        /// </summary>
        public string NpiRaw
        {
            get
            {
                if (string.IsNullOrEmpty(this.Npi))
                    return this.Npi;

                return new string(Npi.Where(char.IsDigit).ToArray());
            }

            set { }
        }
        /// <summary>
        /// Example: Npi "12-34" gives "12-34 (1234)", and a null Npi gives " ()". Assignments are
        /// ignored.
        /// </summary>
        public string NpiFull
        {
            get
            {
                return this.Npi + " (" + this.NpiRaw + ")";
            }
            set { }
        }
        public string CliaNumber { get; set; }
        public string Program { get; set; }
        public string Title { get; set; }
        public bool IsPublicHealthOfficial { get; set; }
        public FacilityType InternalType { get; set; }
        public PortalStatus InternalStatus { get; set; }
        /// <summary>
        /// Enum ToString gives the member name, or the number when the value has no named member.
        /// </summary>
        public string InternalStatusString
        {
            get { return this.InternalStatus.ToString(); }
        }
        public string InternalTypeString
        {
            get { return this.InternalType.ToString(); }
        }
        public bool DataSynchronized { get; set; }
        public string ParentFacilityKey { get; set; }
        /// <summary>
        /// True whenever CliaNumber holds any text; nothing else is checked.
        /// </summary>
        public bool HasCNPJ
        {
            get
            {
                return !string.IsNullOrEmpty(this.CliaNumber); 
            }
        }
        public string SupervisorName { get; set; }
        public string SupervisorEmail { get; set; }
        public string SupervisorPhone { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
        public string ContactPhone { get; set; }
        public string PhysicianName { get; set; }
        public string PhysicianEmail { get; set; }
        public string PhysicianPhone { get; set; }
    }

    public class FailureInfo : EntityRecord
    {
        public string Status { get; set; }
        public string LastAction { get; set; }
        public SyncIndex Journal { get; set; }
        public string ToSystem { get; set; }
        public string FromSystem { get; set; }
        /// <summary>
        /// Starts empty, so AddToLog works on a new instance.
        /// </summary>
        public List<FailureLogInfo> Log { get; set; } = new List<FailureLogInfo>();

        /// <summary>
        /// Each entry takes its local creation time from FailureLogInfo's default Stamp.
        /// </summary>
        public void AddToLog(string message)
        {
            this.Log.Add(new FailureLogInfo { Message = message });
        }

        /// <summary>
        /// Writes one line per entry in insertion order, as the stamp, " -  " and the message. The
        /// stamp is formatted in the current culture, and an empty log gives an empty string.
        /// </summary>
        public string LogToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (FailureLogInfo l in this.Log)
            {
                sb.AppendLine($"{l.Stamp} -  {l.Message}");
            }

            return sb.ToString();
        }
    }

    public class FailureLogInfo
    {
        public string Message { get; set; }
        /// <summary>
        /// Local time, not UTC, unlike the UTC stamp that CommentInfo sets.
        /// </summary>
        public DateTime Stamp { get; set; } = DateTime.Now;
    }

}
