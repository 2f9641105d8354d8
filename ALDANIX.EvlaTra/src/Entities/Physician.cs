namespace ALDANIX.EvlaTra.Entities
{
    using System;
    using System.Data;
    using Business.DataSynchronization;
    using Business.Responses;
    using Business.Settings;
    using ALDANIX.Business;
    using ALDANIX.Business.Entity;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Maps lims RASCLIENTCONTACTS rows of contact type CLINICIAN to PhysicianInfo; writes back to
    /// lims are not performed.
    /// </summary>
    public class Physician : IEntity
    {
        private AppSettings Settings => Globals.Settings;

        private ICoreConnection Core => Globals.Core;

        private SyncSettings SyncSettings => Globals.SyncSettings;

        /// <inheritdoc />
        public MessageResponse AddNewItem(string itemJson)
        {
            // Adding physicians to lims is not done; success is reported so callers do not retry.
            return new MessageResponse { Result = true };
        }

        /// <inheritdoc />
        public MessageResponse UpdateItem(string origRec, string itemJson)
        {
            return new MessageResponse { Result = true };
        }

        /// <inheritdoc />
        public object GetALDANIXModel(string origrec)
        {
            long origrecId;
            // Non-numeric keys return null instead of reaching the interpolated SQL.
            if (!long.TryParse(origrec, out origrecId))
                return null;

            DataTable dataTable = DataAccess.GetDataTable(
                $"SELECT * " +
                $"FROM [RASCLIENTCONTACTS] " +
                $"WHERE ORIGREC = {origrecId}");

            foreach (DataRow dataRow in dataTable.Rows)
                return ConvertToALDANIX(dataRow);

            return null;
        }

        public void GetEachRecord(Action<object> processRecord)
        {
            string gq =
                $"SELECT * " +
                $"FROM [RASCLIENTCONTACTS] " +
                $"WHERE upper(contacttype)='CLINICIAN'";
            bool hasNext = false;
            int rowStart = 1;
            int rowEnd = 100;
            while (!hasNext)
            {
                DataTable dataTable = DataAccess.GetPageDataTable(gq, null, rowStart, rowEnd);
                // Pages are 100 rows; a short page ends the loop, and an empty final page ends it
                // without processing anything.
                if (dataTable.Rows.Count < 100)
                    hasNext = true;
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    PhysicianInfo physicianInfo = ConvertToALDANIX(dataRow);
                    if (physicianInfo != null)
                        processRecord(physicianInfo);
                }

                rowStart = rowEnd + 1;
                // Later windows span 101 rows, e.g. 1-100, then 101-201.
                rowEnd = rowStart + 100;
            }
        }

        /// <summary>
        /// Converts traspective Lims model to ALDANIX format
        /// </summary>
        /// <param name="row">The row to convert</param>
        /// <returns>Data model object</returns>
        private PhysicianInfo ConvertToALDANIX(DataRow row)
        {
            PhysicianInfo dInfo = new PhysicianInfo();

            string origRec = Convert.ToString(row["ORIGREC"].DbNullToNull());
            // Existing Core physicians are found by lims key so their Core fields are kept and
            // only the mapped ones overwritten.
            JObject physicianJ = Core.GetEntityItemByLimsKey("Physician", Globals.KeyName, origRec);

            // Prep an account for this entity, if we find one available to update, otherwise we create it later
            if (physicianJ != null)
                dInfo = physicianJ.ToObject<PhysicianInfo>();

            // Make sure we update or the _id KEY for identification next time
            dInfo.UpsertKey(Globals.KeyName, origRec);

            // Every physician must belong to a facility derived from its RASCLIENTID; a missing
            // facility drops the row.
            FacilityInfo facility = EntityCommon.GetOrAddFacilityByRasClient(Convert.ToString(row["RASCLIENTID"].DbNullToNull()));
            if (facility == null)
                return null; // Missing Facility return nothing and do not allow Physician to save!
            dInfo.FacilityKey = facility.Key;

            dInfo.LimsId = Convert.ToString(row["CONTACTID"].DbNullToNull());
            dInfo.Name = Convert.ToString(row["FULLNAME"].DbNullToNull());

            dInfo.ContactType = Convert.ToString(row["CONTACTTYPE"].DbNullToNull()); // This is how we know its a Physician always CLINICIAN.
            dInfo.DeliveryType = Convert.ToString(row["DELIVERY_TYPE"].DbNullToNull());

            dInfo.Address = Convert.ToString(row["ADRESS"].DbNullToNull()); //Note ADRESS is NOT A TYPO, they typed it with 1 D in Lims Clients module
            dInfo.City = Convert.ToString(row["CITY"].DbNullToNull());
            dInfo.State = Convert.ToString(row["STATE"].DbNullToNull());
            dInfo.ZipCode = Convert.ToString(row["ZIP"].DbNullToNull());
            dInfo.Country = Convert.ToString(row["COUNTRY"].DbNullToNull());
            dInfo.PhoneMain = Convert.ToString(row["CONTACTPHONE"].DbNullToNull());
            // Fax alone is trimmed; a null value stays null thanks to the null-conditional call.
            dInfo.PhoneFax = Convert.ToString(row["FAX"].DbNullToNull())?.Trim();
            dInfo.Email = Convert.ToString(row["EMAIL"].DbNullToNull());

            return dInfo;
        }
    }
}
