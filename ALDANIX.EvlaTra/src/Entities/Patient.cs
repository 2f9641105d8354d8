/*
 * Maps patients between the PATIENTS table and the PatientInfo items in the core store, in both
 * directions. Reading merges each row into the stored item with the same ORIGREC key, resolves the
 * row's client to a facility through EntityCommon, and returns null for rows with no first name.
 * AddNewItem goes the other way: it turns incoming JSON into column values and inserts a PATIENTS
 * row. For that it looks up the item's facility in the store to get the client ID.
 */
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ALDANIX.EvlaTra.Entities
{
    public class Patient : IEntity
    {
        private AppSettings Settings => Globals.Settings;
        private ICoreConnection Core => Globals.Core;
        private SyncSettings SyncSettings => Globals.SyncSettings;


        /// <summary>
        /// JSON is read with Json.NET, converted to column values, and inserted. The result of
        /// DataAccess.NewEntityItem is returned unchanged.
        /// </summary>
        public MessageResponse AddNewItem(string itemJson)
        {
            var item = JsonConvert.DeserializeObject<PatientInfo>(itemJson);
            var slstatement = ConvertToSL(item);
            return DataAccess.NewEntityItem("PATIENTS", slstatement);
        }

        /// <summary>
        /// Updates report success without writing to PATIENTS.
        /// </summary>
        public MessageResponse UpdateItem(string origRec, string itemJson)
        {
            return new MessageResponse { Result = true };
        }

        public object GetALDANIXModel(string origrec)
        {
            // Returns the first converted row or null. A row with no first name also gives null.
            var dt = DataAccess.GetDataTable("SELECT * FROM PATIENTS WHERE ORIGREC = @origrec",
                new Dictionary<string, object>() { { "origrec", origrec } });
            foreach (DataRow row in dt.Rows)
            {
                return ConvertToALDANIX(row);
            }
            return null;
        }

        public void GetEachRecord(Action<object> processRecord)
        {

            var query = @"SELECT * From PATIENTS";
            bool moreRecords = false;
            int startRow = 1;
            int endRow = 100;
            while (!moreRecords)
            {
                var dt = DataAccess.GetPageDataTable(query, null, startRow, endRow);
                // Paging ends after a page of fewer than 100 rows. Rows converted to null are not
                // passed to the callback.
                if (dt.Rows.Count < 100)
                {
                    moreRecords = true;
                }
                foreach (DataRow row in dt.Rows)
                {
                    PatientInfo newItem = ConvertToALDANIX(row);
                    if (newItem != null)
                        processRecord(newItem);
                }
                startRow = endRow + 1;
                endRow = startRow + 100;
            }
        }

        private Dictionary<string, object> ConvertToSL(PatientInfo item)
        {
            var paramsInsert = new Dictionary<string, object>();
            // The stored facility named by FacilityKey supplies the RASCLIENTID column through its
            // limsId property.
            var facility = Core.GetEntityItem("Facility", item.FacilityKey);
            paramsInsert.Add("RASCLIENTID", facility["limsId"]?.ToString());
            // DateOfBirth is sent as stored, a string, which on read was produced by
            // ToShortDateString.
            paramsInsert.Add("BIRTHDATE", item.DateOfBirth);
            paramsInsert.Add("CITY", item.City);
            paramsInsert.Add("EMAIL", item.Email);
            paramsInsert.Add("EXTERNAL_PID", item.ExternalPid);
            paramsInsert.Add("FIRST_NAME", item.FirstName);
            paramsInsert.Add("LAST_NAME", item.LastName);
            paramsInsert.Add("MARITAL_STATUS", item.MaritalStatus);
            paramsInsert.Add("MIDDLE_NAME", item.MiddleName);
            paramsInsert.Add("PATIENT_RACE", item.Race);
            paramsInsert.Add("PATIENT_PICTURE", item.Picture);
            paramsInsert.Add("PATIENT_RELIGION", item.Religion);
            paramsInsert.Add("PATIENT_WEIGHT", item.Weight);
            paramsInsert.Add("PATIENTZIP", item.ZipCode);
            paramsInsert.Add("PCOMMENT", item.Comment);
            paramsInsert.Add("SEX", item.Gender);
            paramsInsert.Add("SSN", item.SocialSecurityNumber);
            paramsInsert.Add("STATE", item.State);
            return paramsInsert;
        }

        private PatientInfo ConvertToALDANIX(DataRow row)
        {
            string origrec = Convert.ToString(row["ORIGREC"].DbNullToNull());
            // A stored patient with the same ORIGREC is updated in place, so its key and any
            // unmapped fields are kept.
            var repoItem = Core.GetEntityItemByLimsKey("Patient", Globals.KeyName, origrec);
            PatientInfo item;

            if (repoItem != null)
            {
                item = repoItem.ToObject<PatientInfo>();
            }
            else
            {
                item = new PatientInfo();

            }
            item.UpsertKey(Globals.KeyName, origrec);

            // Resolving the client can add the facility to the store as a side effect. This
            // happens even when the patient is later dropped for a missing first name. If no
            // facility is found, FacilityKey keeps its earlier value.
            var facility = EntityCommon.GetOrAddFacilityByRasClient(Convert.ToString(row["RASCLIENTID"].DbNullToNull()));
            if (facility != null)
                item.FacilityKey = facility.Key;

            // Only the date part of the birth date is kept, without any time zone conversion.
            var birthDate = row["BIRTHDATE"].DbNullToNull();
            // ToShortDateString follows the current culture: 15 March 1980 becomes "3/15/1980"
            // under en-US.
            item.DateOfBirth = birthDate == null ? null : Convert.ToDateTime(birthDate).ToShortDateString();
            item.City = Convert.ToString(row["CITY"].DbNullToNull());
            item.Email = Convert.ToString(row["EMAIL"].DbNullToNull());
            item.ExternalPid = Convert.ToString(row["EXTERNAL_PID"].DbNullToNull());
            item.FirstName = Convert.ToString(row["FIRST_NAME"].DbNullToNull());
            item.LastName = Convert.ToString(row["LAST_NAME"].DbNullToNull());
            item.MaritalStatus = Convert.ToString(row["MARITAL_STATUS"].DbNullToNull());
            item.MiddleName = Convert.ToString(row["MIDDLE_NAME"].DbNullToNull());
            item.Picture = Convert.ToString(row["PATIENT_PICTURE"].DbNullToNull());
            item.Race = Convert.ToString(row["PATIENT_RACE"].DbNullToNull());
            item.Religion = Convert.ToString(row["PATIENT_RELIGION"].DbNullToNull());
            item.Weight = Convert.ToString(row["PATIENT_WEIGHT"].DbNullToNull());
            item.ZipCode = Convert.ToString(row["PATIENTZIP"].DbNullToNull());
            item.Comment = Convert.ToString(row["PCOMMENT"].DbNullToNull());
            item.Gender = Convert.ToString(row["SEX"].DbNullToNull());
            item.SocialSecurityNumber = Convert.ToString(row["SSN"].DbNullToNull());
            item.State = Convert.ToString(row["STATE"].DbNullToNull());
            // LimsPID comes from the PID column and is the field EntityCommon.GetOrAddPatientByPID
            // searches on.
            item.LimsPID = Convert.ToString(row["PID"].DbNullToNull());

            // A missing or empty first name makes the row count as no patient. Callers then get
            // null, and GetEachRecord skips the row.
            if (string.IsNullOrEmpty(item.FirstName))
                return null;

            return item;
        }
    }
}
