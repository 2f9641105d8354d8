/*
 * Maps patient insurance records between the LIMS PATIENT_INSURANCE table and the Core store, in
 * both directions. Inbound JSON is deserialized, checked against an existing Core patient and
 * flattened into a column dictionary for insertion. Outbound, rows are read singly by ORIGREC or
 * in pages, and each one is merged onto the matching Core record, if any, before patient and
 * provider links are resolved. The LIMS ORIGREC is stored on the model under Globals.KeyName, and
 * the inbound path reads it back from there for the ORIGREC column.
 */
namespace ALDANIX.EvlaTra.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Business.Entity;
    using ALDANIX.Business;
    using ALDANIX.Business.DataSynchronization;
    using ALDANIX.Business.Responses;
    using ALDANIX.Business.Settings;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public class PatientInsurance : IEntity
    {
        private AppSettings Settings => Globals.Settings;

        private ICoreConnection Core => Globals.Core;

        private SyncSettings SyncSettings => Globals.SyncSettings;

        /// <inheritdoc />
        public MessageResponse AddNewItem(string itemJson)
        {
            // Any exception thrown by ConvertToSL for a missing or unknown patient propagates to
            // the caller, and nothing is inserted.
            PatientInsuranceInfo item = JsonConvert.DeserializeObject<PatientInsuranceInfo>(itemJson);
            Dictionary<string, object> ds = ConvertToSL(item);
            return DataAccess.NewEntityItem("PATIENT_INSURANCE", ds);
        }

        /// <inheritdoc />
        public MessageResponse UpdateItem(string origRec, string itemJson)
        {
            // Reports success without reading or writing anything.
            return new MessageResponse { Result = true };
        }

        /// <inheritdoc />
        public object GetALDANIXModel(string origrec)
        {
            long origrecId;
            // A non-numeric key returns null before any query runs, so only a parsed long is ever
            // interpolated into the SQL.
            if (!long.TryParse(origrec, out origrecId))
                return null;

            DataTable dataTable = DataAccess.GetDataTable(
                $"SELECT * " +
                $"FROM PATIENT_INSURANCE " +
                $"WHERE ORIGREC = {origrecId}");

            // Only the first matching row is converted. No rows gives null, and so does a row
            // whose patient cannot be resolved.
            foreach (DataRow dataRow in dataTable.Rows)
                return ConvertToALDANIX(dataRow);

            return null;
        }

        public void GetEachRecord(Action<object> processRecord)
        {
            string gq =
                $"SELECT * " +
                $"FROM PATIENT_INSURANCE";
            // Despite its name, this flag ends the loop once set, and that happens only after the
            // current page has been processed.
            bool hasNext = false;
            int rowStart = 1;
            int rowEnd = 200;
            while (!hasNext)
            {
                DataTable dataTable = DataAccess.GetPageDataTable(gq, null, rowStart, rowEnd);
                // A page with fewer than 199 rows is treated as the last one.
                if (dataTable.Rows.Count < 199)
                    hasNext = true;
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    PatientInsuranceInfo patientInsuranceInfo = ConvertToALDANIX(dataRow);
                    if (patientInsuranceInfo != null)
                        processRecord(patientInsuranceInfo);
                }

                // Traced windows: 1–200, then 201–401, then 402–602, with each later window
                // spanning 201 rows.
                rowStart = rowEnd + 1;
                rowEnd = rowStart + 200;
            }
        }

        /// <summary>
        /// Converts ALDANIX object format to lims/core SLModel
        /// So all fields are valid lims fields and record stamp.
        /// </summary>
        /// <param name="item">ALDANIX object detected as needing update or add new</param>
        /// <returns>Dictionary of attributes</returns>
        private Dictionary<string, object> ConvertToSL(PatientInsuranceInfo item)
        {
            Dictionary<string, object> ds = new Dictionary<string, object>();
            // An insurance record must name a patient, and that patient must already exist in
            // Core, because the LIMS row needs the patient's PID.
            if (string.IsNullOrEmpty(item.PatientKey))
                throw new Exception("Error: Not Associated with any Patient?");
            // A null result from Core aborts the insert with an exception.
            JObject PatientJ = Core.GetEntityItem("Patient", item.PatientKey);
            if (PatientJ == null)
                throw new Exception("Error: Patient does not exisit for this Insurance!");

            PatientInfo patient = PatientJ.ToObject<PatientInfo>();

            ds.Add("PID", patient.LimsPID);
            // The key under Globals.KeyName is the one ConvertToALDANIX stores with UpsertKey,
            // which ties the new row back to the model.
            string limsKey = item.GetKey(Globals.KeyName);
            ds.Add("ORIGREC", limsKey);
            ds.Add("APPROVEDBY", item.ApprovedBy);
            ds.Add("EXPDATE", item.DateExpired);
            ds.Add("RETIREDDAT", item.DateRetired);
            ds.Add("STARTDDATE", item.DateStarted);
            ds.Add("NAME", item.Name);
            ds.Add("RETIREDBY", item.RetiredBy);
            ds.Add("STATUS", item.Status);
            ds.Add("POLICYNO", item.PolicyId);
            ds.Add("SUBSCRIBERNO", item.SubscriberNumber);
            ds.Add("GROUPNO", item.GroupNumber);
            ds.Add("INSUREDNAME", item.InsuredFullName);
            ds.Add("RELATIONSHIP", item.RelationshipToInsured);
            ds.Add("TYPE", item.Type);
            return ds;
        }

        /// <summary>
        /// Converts traspective Lims model to ALDANIX format
        /// </summary>
        /// <param name="row">The row to convert</param>
        /// <returns>Data model object</returns>
        private PatientInsuranceInfo ConvertToALDANIX(DataRow row)
        {
            string origRec = Convert.ToString(row["ORIGREC"].DbNullToNull());
            // Reusing an existing Core record keeps any fields not set below; otherwise a blank
            // model is filled from the row.
            JObject patientInsJ = Core.GetEntityItemByLimsKey("PatientInsurance", Globals.KeyName, origRec);

            // Either found one in Core to update or create new one
            PatientInsuranceInfo piInfo;
            if (patientInsJ != null)
                piInfo = patientInsJ.ToObject<PatientInsuranceInfo>();
            else
                piInfo = new PatientInsuranceInfo();

            // Make sure we update or add lims _id KEY for identification next time
            piInfo.UpsertKey(Globals.KeyName, origRec);

            // Associate with patient... Take from lims using PID since core never has access to PID
            string pid = Convert.ToString(row["PID"].DbNullToNull());
            PatientInfo patientInfo = EntityCommon.GetOrAddPatientByPID(pid);
            // If the patient cannot be found or created from the PID, the record is dropped.
            // GetEachRecord skips null results.
            if (patientInfo == null)
                return null;
            piInfo.PatientKey = patientInfo.Key;

            // Insurance Carrier Provider Lookup
            InsuranceProviderInfo provider = EntityCommon.GetOrAddInsuranceProviderByName(
                Convert.ToString(row["NAME"].DbNullToNull()));
            // A missing provider is not fatal; InsuranceProviderKey keeps whatever value the
            // reused record had, or its default.
            if (provider != null)
                piInfo.InsuranceProviderKey = provider.Key;

            piInfo.ApprovedBy = Convert.ToString(row["APPROVEDBY"].DbNullToNull());
            // Convert.ToDateTime(null) yields DateTime.MinValue, so empty LIMS dates arrive as
            // MinValue rather than null.
            piInfo.DateExpired = Convert.ToDateTime(row["EXPDATE"].DbNullToNull());
            piInfo.DateRetired = Convert.ToDateTime(row["RETIREDDAT"].DbNullToNull());
            piInfo.DateStarted = Convert.ToDateTime(row["STARTDDATE"].DbNullToNull());
            // TYPE feeds three properties: InsuranceType, Type and IsPrimary.
            piInfo.InsuranceType = Convert.ToString(row["TYPE"].DbNullToNull());
            piInfo.Type = Convert.ToString(row["TYPE"].DbNullToNull());
            piInfo.Name = Convert.ToString(row["NAME"].DbNullToNull());
            piInfo.CompName = Convert.ToString(row["COMPNAME"].DbNullToNull());
            piInfo.RetiredBy = Convert.ToString(row["RETIREDBY"].DbNullToNull());
            piInfo.Status = Convert.ToString(row["STATUS"].DbNullToNull());
            piInfo.PolicyId = Convert.ToString(row["POLICYNO"].DbNullToNull());
            piInfo.SubscriberNumber = Convert.ToString(row["SUBSCRIBERNO"].DbNullToNull());
            piInfo.GroupNumber = Convert.ToString(row["GROUPNO"].DbNullToNull());
            piInfo.InsuredName = Convert.ToString(row["INSUREDNAME"].DbNullToNull());
            piInfo.RelationshipToInsured = Convert.ToString(row["RELATIONSHIP"].DbNullToNull());
            string type = Convert.ToString(row["TYPE"].DbNullToNull());
            // The match is exact and case-sensitive, so "primary" or "Primary " gives false.
            piInfo.IsPrimary = type == "Primary";

            // Stamp records the local time of the conversion, not any time stored in the row.
            piInfo.Stamp = DateTime.Now;

            return piInfo;
        }
    }
}
