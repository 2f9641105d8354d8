/*
 * Maps names from the sync engine and from the LIMS sync table onto entity translator objects, and
 * converts values between LIMS and .NET forms. GetEntityTranslator turns an entity name into a
 * fresh IEntity instance. GetConnectedEntitiesToTable tells which entity names a changed LIMS
 * table feeds; the synchronizer takes the first name of that list for its journal entry and later
 * acts on it through the translator. The other helpers normalise field names, read flag values as
 * booleans and pack a dictionary into parallel name and value arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALDANIX.Business.Entity;
using ALDANIX.EvlaTra.Entities;
using Newtonsoft.Json.Linq;

namespace ALDANIX.EvlaTra
{
    internal static class Common
    {
        /// <summary>
        /// Matching ignores case because the name is upper-cased first. An unknown name yields
        /// null, which callers treat as nothing to do, and a null name throws on ToUpper. Each call
        /// returns a new instance.
        /// </summary>
        public static IEntity GetEntityTranslator(string entityName)
        {
            switch (entityName.ToUpper())
            {
                case "INSURANCEPROVIDER": return new InsuranceProvider();
                case "PHYSICIAN": return new Physician();
                case "PATIENT": return new Patient();
                case "FACILITY": return new Facility();
                case "TESTORDER": return new TestOrder();
                case "DRUG": return new Drug();
                case "ICDCODE": return new IcdCode();
                case "TEST": return new Test();
                case "ANALYTE": return new Analyte();
                case "PATIENTINSURANCE": return new PatientInsurance();
                case "TESTPROFILE": return new TestProfile();
                case "REPORTING": return new Reporting();
                default: return null;
            }
        }

        /// <summary>
        /// Lower-cases the name, title-cases it with the current thread culture, then strips
        /// spaces, parentheses, backslashes and slashes. For example, "DATE OF BIRTH" becomes
        /// "DateOfBirth".
        /// </summary>
        public static string ConvertFieldToPropertyName(string name)
        {
            return System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(name.ToLower()).Replace(" ", "").Replace("(", "").Replace(")", "").Replace("\\", "").Replace("/", "");
        }

        /// <summary>
        /// Null and DBNull give false. Otherwise the text is upper-cased, so "t", "T", "y" and "Y"
        /// give true, and every other value, including "F", "N", "1" or "TRUE", gives false.
        /// </summary>
        public static bool ConvertToBooleanFromSL(object slValue)
        {
            if (slValue.DbNullToNull() == null) { return false; }
            switch (Convert.ToString(slValue).ToUpper())
            {
                case "T": return true;
                case "F": return false;
                case "Y": return true;
                case "N": return false;
            }
            return false; 
        }

        /// <summary>
        /// The table name is trimmed and lower-cased, so " PATIENTS " matches. An unknown table
        /// gives an empty list, which GetNextSyncRecords marks UNKNOWN. Only testgroupsynonims maps
        /// to two entities, and that caller uses just the first.
        /// </summary>
        internal static List<string> GetConnectedEntitiesToTable(string tableName)
        {
            var response = new List<string>();

            switch (tableName.Trim().ToLower())
            {
                case "testgroupsynonims":
                    response.Add("Test");
                    response.Add("TestProfile");
                    break;
                case "analytes":
                    response.Add("Test"); 
                    break;
                case "comercialdrugs":
                    response.Add("Drug");
                    break;
                case "icd_code":
                    response.Add("IcdCode");
                    break;
                case "ptox_providers":
                    response.Add("InsuranceProvider");
                    break;
                case "rasclient_standingorders":
                    response.Add("TestProfile");
                    break;
                case "rasclients":
                    response.Add("Facility");
                    break;
                case "rasclientcontacts":
                    response.Add("Physician");
                    break;
                case "patients":
                    response.Add("Patient");
                    break;
                case "patient_insurance":
                    response.Add("PatientInsurance");
                    break;
                    case "centralreceiving":
                        response.Add("TestOrder");
                    break;
                    case "res_attachments":
                        response.Add("Reporting");
                        break;
            }

            return response;
        }


        /// <summary>
        /// Drops pairs whose value is null or whose text is empty, blank or "[]" (see
        /// ToStringFromObject), and upper-cases the first letter of each kept key. For example,
        /// {"patientId": 5, "note": ""} yields [["PatientId"], [5]]. An empty key throws at
        /// First().
        /// </summary>
        public static object[] ConvertToSLObject(Dictionary<string, object> item)
        {
            var fields = new List<string>();
            var values = new List<object>();

            foreach (var pair in item)
            {
                if (pair.Value != null &&
                    !string.IsNullOrEmpty(pair.Value.ToStringFromObject()))
                {
                    var proptyName = string.Format("{0}{1}", pair.Key.First().ToString().ToUpper(), pair.Key.Substring(1));

                    fields.Add(proptyName);
                    values.Add(pair.Value);
                }
            }

            return new object[] {fields.ToArray(), values.ToArray()};
        }
    }
}
