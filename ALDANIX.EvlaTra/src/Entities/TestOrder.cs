/*
 * Maps test orders between the ALDANIX core store and the CENTRALRECEIVING table. Incoming JSON is
 * deserialized to TestOrderInfo and filtered. ConvertToSL then flattens it into a column
 * dictionary whose names, codes and keys come from Core lookups, and DataAccess.SubmitNewOrder
 * receives it. Outgoing, GetEachRecord pages through the table and GetALDANIXModel fetches one
 * row. Both hand rows to ConvertToALDANIX, which merges each row into any core order with the same
 * specimen id, resolves related entities through EntityCommon and derives the status.
 */
using ALDANIX.Business.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALDANIX.EvlaTra.Entities
{
    public class TestOrder: IEntity
    {
        private AppSettings Settings => Globals.Settings;
        /// <summary>
        /// Core is read from Globals on every access, so each lookup goes through whatever
        /// connection Globals holds at that moment.
        /// </summary>
        private ALDANIX.Business.DataSynchronization.ICoreConnection Core => Globals.Core;
        private ALDANIX.Business.Settings.SyncSettings SyncSettings => Globals.SyncSettings;

        /// <summary>
        /// Deserializes the order and submits it as a new row unless it is canceled or carries the
        /// fixed model key. Both skipped cases still report success, so the caller treats them as
        /// handled.
        /// </summary>
        public ALDANIX.Business.Responses.MessageResponse AddNewItem(string itemJson)
        {
            var testOrder = ALDANIX.Business.FileCache.Deserialize<TestOrderInfo>(itemJson);

            if (testOrder.Status == Business.Enums.TestOrderStatus.Canceled)
            {
                  return ALDANIX.Business.Responses.MessageResponse.Good();
            }

            // The model key is lowercased before comparison, so the match ignores case; a null or
            // empty key never matches.
            if (!string.IsNullOrEmpty(testOrder.ModelKey) && testOrder.ModelKey.ToLower() == "11448dce-cbd9-445c-b80d-e835942d4230")
            {
                return ALDANIX.Business.Responses.MessageResponse.Good();
            }

            // The response from SubmitNewOrder is returned to the caller unchanged.
            return DataAccess.SubmitNewOrder(ConvertToSL(testOrder));
        }

        /// <summary>
        /// Nothing is written on update: a canceled order returns Good and any other order returns
        /// a response with Result true, so itemJson only matters for its Status.
        /// </summary>
        public ALDANIX.Business.Responses.MessageResponse UpdateItem(string origRec, string itemJson)
        {
            var testOrder = ALDANIX.Business.FileCache.Deserialize<TestOrderInfo>(itemJson);
            
            if (testOrder.Status == Business.Enums.TestOrderStatus.Canceled)
            {
                return ALDANIX.Business.Responses.MessageResponse.Good();
            }

            return  new Business.Responses.MessageResponse() { Result = true };
        }

        public object GetALDANIXModel(string origrec)
        {
            // Quotes in origrec are doubled before going into the literal, so A'B becomes A''B,
            // and a null origrec yields an empty literal. Only the first matching row is
            // converted. The result is null when no row matches or ConvertToALDANIX rejects the
            // row.
            foreach (System.Data.DataRow row in DataAccess.GetDataTable($"SELECT * FROM CENTRALRECEIVING with (NoLock) WHERE ORIGREC = '{origrec?.Replace("'", "''")}'").Rows)
            {
                var aldanixOrder = ConvertToALDANIX(row);
                return aldanixOrder;
            }
            return null;
        }

        public void GetEachRecord(Action<object> processRecord)
        {
            // Rows for the Internal client and rows still in Draft are left out of the sync.
            string sqlGetOrders = "SELECT * FROM CENTRALRECEIVING With (NoLock) Where RASCLIENTID <> 'Internal' and STATUS <> 'Draft'";
            bool done = false;
            int start = 1;
            int end = 200;
            while (!done)
            {
                // Pages are requested by row range, beginning with rows 1 through 200.
                var dt = DataAccess.GetPageDataTable(sqlGetOrders, null, start, end);
                // A page with fewer than 200 rows is taken as the last one, but its rows are still
                // processed below before the loop ends; an empty page also ends it.
                if (dt.Rows.Count < 200)
                    done = true;

                foreach (System.Data.DataRow row in dt.Rows)
                {
                    var aldanixOrder = ConvertToALDANIX(row);
                    // Rows whose patient or facility cannot be resolved come back null and are not
                    // passed to processRecord.
                    if (aldanixOrder != null)
                        processRecord(aldanixOrder);
                }

                start = end + 1;
                end = start + 200;
            }
        }

        /// <summary>
        /// Builds the column-name-to-value dictionary for SubmitNewOrder. Keys stored on the order
        /// are replaced by values read from Core: test name pairs, drug names, ICD code strings,
        /// and the LIMS keys of related patient, insurance and physician records. Dictionary.Add
        /// throws on a duplicate name, so each column may be added only once.
        /// </summary>
        private Dictionary<string, object> ConvertToSL(TestOrderInfo item)
        {
            // This changes the passed item itself, so the caller's object also ends up with
            // FormName "Default" when none was set.
            if (string.IsNullOrEmpty(item.FormName)) item.FormName = "Default";
            Dictionary<string, object> values = new Dictionary<string, object>();

            // Each test key becomes a [name, namingConvention] pair, for example two keys give
            // [[n1, c1], [n2, c2]]. The value is null when Tests holds nothing.
            var tests = GetItemValuesFromKeys("Test", item.Tests, "name", "namingConvention");


            // Validity tests are appended after the ordered tests as [name, category] pairs, so
            // for these entries the second element is a category rather than a naming convention.
            if (item.ValidityTests != null && item.ValidityTests.Any())
                tests = tests.Concat(GetItemValuesFromKeys("Test", item.ValidityTests, "name", "category")).ToArray();
            values["Tests"] = tests;

            // Drugs and ICD codes become flat arrays of single values, drug names and code
            // strings, and are stored as null when the order has none.
            values.Add("Drugs", GetItemValueFromKeys("Drug", item.Drugs, "name"));
            values.Add("IcdCodes", GetItemValueFromKeys("IcdCode", item.IcdCodes, "code"));

            // Analytes go out as [name, result] pairs taken straight from the order. The column is
            // omitted when Analytes is null, while an empty list sends an empty array.
            if (item.Analytes != null)
            {
                var analytesList = new List<object>();
                foreach (var analyte in item.Analytes)
                {
                    var analytename = analyte.Name;
                    var analyteresult = analyte.Result;
                    analytesList.Add(new object[] { analytename, analyteresult });
                }
                values.Add("Analytes", analytesList.ToArray());
            }

            var facility = Core.GetEntityItem("Facility", item.FacilityKey);
            // The null-conditional ToString stores null when the facility's limsId entry is null.
            values.Add("RASCLIENTID", facility["limsId"]?.ToString());
            var patient = Core.GetEntityItem("Patient", item.PatientKey);
            // The patient's LIMS key is the key held under Globals.KeyName, the same name
            // ConvertToALDANIX uses with UpsertKey for a row's origRec.
            values.Add("PatientLimsKey", patient.ToObject< PatientInfo>().GetKey(Globals.KeyName));

            // Insurance and physician LIMS keys are added only when the order references them. The
            // insurance names and physician initials are always added, possibly as null.
            if (!string.IsNullOrEmpty(item.PrimaryInsuranceKey))
            {
                var ins = Core.GetEntityItem("PatientInsurance", item.PrimaryInsuranceKey);
                values.Add("PrimaryInsuranceLimsKey", ins.ToObject<PatientInsuranceInfo>().GetKey(Globals.KeyName));
            }
            if (!string.IsNullOrEmpty(item.SecondaryInsuranceKey))
            { 
                var ins = Core.GetEntityItem("PatientInsurance", item.SecondaryInsuranceKey);
                values.Add("SecondaryInsuranceLimsKey", ins.ToObject<PatientInsuranceInfo>().GetKey(Globals.KeyName));
            }
            values.Add("PrimaryInsuranceName", item.PrimaryInsuranceName);
            values.Add("SecondaryInsuranceName", item.SecondaryInsuranceName);
            if (!string.IsNullOrEmpty(item.PhysicianKey))
            {
                var phys = Core.GetEntityItem("Physician", item.PhysicianKey);
                values.Add("PhysicianLimsKey", phys.ToObject<PhysicianInfo>().GetKey(Globals.KeyName));
            }
            values.Add("OrderingPhysicianInitials", item.OrderingPhysicianInitials);
            values.Add("Comment", item.Comment);
            values.Add("FormName", item.FormName);
            // The order's own LIMS key is read through its EntityRecord base, again under
            // Globals.KeyName.
            values.Add("LimsKey", ((EntityRecord) item).GetKey(Globals.KeyName));
            values.Add("SpecimenId", item.SpecimenId);
            // Both dates must have values here, since reading Value on an empty nullable throws.
            // They are converted to local time before submission.
            values.Add("DateSubmitted", item.DateSubmitted.Value.ToLocalTime());
            values.Add("DateCollected", item.DateCollected.Value.ToLocalTime());

            values.Add("BillingMethod", item.BillingMethod);
            values.Add("SpecimenType", item.SpecimenType);
            values.Add("CnsOther", item.CnsOther);
            values.Add("SpecimenTemperature", item.SpecimenTemperature);
            values.Add("RequestSpecialRequirements", item.RequestSpecialRequirements);
            return values;
        }

        /// <summary>
        /// Rebuilds an order from one CENTRALRECEIVING row. The first core order with the same
        /// specimen id is reused, so fields not set here keep their stored values; otherwise a new
        /// order is started. Returns null when the patient or facility cannot be resolved.
        /// </summary>
        private ALDANIX.Business.Entity.TestOrderInfo ConvertToALDANIX(System.Data.DataRow row)
        {

            var order = new TestOrderInfo();
            string origRec = System.Convert.ToString(row["OrigRec"]);
            string specimenId = System.Convert.ToString(row["ORDERFILLERNUMBER"]);
            var orders = Core.GetEntityData<TestOrderInfo>("TestOrder", "SpecimenId", specimenId);
            if (orders != null && orders.Count > 0)
                order = orders[0];
            
            // Stores the row's origRec under Globals.KeyName, tying the core order to this row.
            order.UpsertKey(Globals.KeyName, origRec);

            var patient = EntityCommon.GetOrAddPatientByPID(System.Convert.ToString(Extensions.DbNullToNull(row["PID"])));
            if (patient == null) return null;
            order.PatientKey = patient.Key;

            var facility = EntityCommon.GetOrAddFacilityByRasClient(System.Convert.ToString(Extensions.DbNullToNull(row["RASCLIENTID"])));
            if (facility == null) return null;
            order.FacilityKey = facility.Key;

            var physician = EntityCommon.GetOrAddPhysicianByContactID(System.Convert.ToString(Extensions.DbNullToNull(row["CONTACTID"])));
            // Physician and insurances are optional. When none is resolved, a reused order keeps
            // the key it already had.
            if (physician != null)
                order.PhysicianKey = physician.Key;

            var secondInsurance = EntityCommon.GetOrAddPatientInsurance(System.Convert.ToString(Extensions.DbNullToNull(row["SECOND_INSURER"])));
            if (secondInsurance != null)
                order.SecondaryInsuranceKey = secondInsurance.Key;

            var firstInsurance = EntityCommon.GetOrAddPatientInsurance(System.Convert.ToString(Extensions.DbNullToNull(row["INSURER"])));
            if (firstInsurance != null)
                order.PrimaryInsuranceKey = firstInsurance.Key;

            string folderNo = System.Convert.ToString(row["FOLDERNO"]);
            // Drugs, ICD codes and analytes are all looked up by the row's FOLDERNO. A null drug
            // or analyte result leaves a reused order's previous values in place.
            List<DrugInfo> drugs = EntityCommon.GetOrAddDrugsForTestOrder(folderNo);
            if (drugs != null)
                order.Drugs = drugs.Select(x => x.Key);

            List<IcdCodeInfo> icds = EntityCommon.GetOrAddIcdCodesForTestOrder(folderNo);
            order.IcdCodes = icds.Select(x => x.Key);

            List<AnalyteInfo> analytes = EntityCommon.GetOrAddAnalytesForTestOrder(folderNo);
            if (analytes != null)
                order.Analytes = analytes;

            // With no submitting system the order becomes Draft, except that a canceled order
            // stays canceled. It returns to Draft only if it has a ReviewKey and its review status
            // is approved or rejected in any case. Example: canceled with ReviewKey and "Approved"
            // gives Draft; canceled without ReviewKey stays Canceled.
            if (System.Convert.ToString(Extensions.DbNullToNull(row["SUBMITTING_SYSTEM"])) == "")
            { 
                if (order.Status == Business.Enums.TestOrderStatus.Canceled)
                {
                    if (order.ReviewKey != null && (order.EpiReviewStatusString.ToLower() == "approved" || order.EpiReviewStatusString.ToLower() == "rejected"))
                        order.Status = Business.Enums.TestOrderStatus.Draft;
                }
                else
                    order.Status = Business.Enums.TestOrderStatus.Draft;
            }
            else
            {
                // ICONNECT in any case gives New, and any other non-empty submitting system gives
                // Confirmed.
                if (System.Convert.ToString(row["SUBMITTING_SYSTEM"]).ToUpper() == "ICONNECT")
                {
                    order.Status = Business.Enums.TestOrderStatus.New;
                }
                else
                {
                    order.Status = Business.Enums.TestOrderStatus.Confirmed;
                }
            }

            // A HOLD of exactly "Y" replaces whatever status was chosen above with OnHold. Other
            // non-empty values leave the status unchanged.
            if (System.Convert.ToString(Extensions.DbNullToNull(row["HOLD"])) != "")
            {
                if (System.Convert.ToString(row["HOLD"]) == "Y")
                {
                    order.Status = Business.Enums.TestOrderStatus.OnHold;
                }
            }

            order.CreatedByKey = System.Convert.ToString(Extensions.DbNullToNull(row["CREATEDBY"]));
            order.OrderingPhysicianInitials = System.Convert.ToString(Extensions.DbNullToNull(row["ORDERING_PHYSICIAN"]));
            
            order.Stamp = System.DateTime.Now;  //Set value even if already set so it syncs back to LIMS
            order.SpecimenId = System.Convert.ToString(Extensions.DbNullToNull(row["ORDERFILLERNUMBER"]));
            // A null date converts to DateTime.MinValue through Convert.ToDateTime instead of
            // failing.
            order.DateReceived = System.Convert.ToDateTime(Extensions.DbNullToNull(row["DATE_RECEIVED"]));
            order.DisplayStatus = System.Convert.ToString(Extensions.DbNullToNull(row["DISPSTS"]));
            order.LimsAccessionId = System.Convert.ToString(Extensions.DbNullToNull(row["FOLDERNO"]));
            order.DateSubmitted = System.Convert.ToDateTime(Extensions.DbNullToNull(row["SUBMITTED_ON"]));
            order.DateCollected = System.Convert.ToDateTime(Extensions.DbNullToNull(row["DATE_COLLECTED"]));
            order.BillingMethod = System.Convert.ToString(Extensions.DbNullToNull(row["BILLINGMETHOD"]));
            // The specimen type is looked up by the accession number assigned just above, so the
            // LimsAccessionId assignment must stay before this line.
            order.SpecimenType = GetSpeciemenType(order.LimsAccessionId);
            order.CnsOther = System.Convert.ToString(Extensions.DbNullToNull(row["CNSOTHER"]));
            order.SpecimenTemperature = System.Convert.ToString(Extensions.DbNullToNull(row["WARD"]));
            order.RequestSpecialRequirements = System.Convert.ToString(Extensions.DbNullToNull(row["REQUEST_SPECIAL_REQUIREMENTS"]));
         
            return order;
        }

        /// <summary>
        /// Returns SAMPLETYPE from the first container row for the folder, or null when there is
        /// none. Quotes in folderNo are doubled, as in GetALDANIXModel.
        /// </summary>
        private string GetSpeciemenType(string folderNo)
        {
            foreach (System.Data.DataRow row in DataAccess.GetDataTable($"SELECT * FROM SAMPLECONTAINERS WHERE FOLDERNO = '{folderNo?.Replace("'", "''")}'").Rows)
            {
                return row["SAMPLETYPE"].ToString();
            }
            return null;
        }
        /// <summary>
        /// Normalizes a JArray, List&lt;string&gt; or List&lt;object&gt; of keys to strings and
        /// looks each one up. A value whose string form is empty, any other type, or an empty list
        /// gives null. A List&lt;string&gt; is used as the same instance, not copied.
        /// </summary>
        private object[] GetItemValueFromKeys(string entityName, object keys, string propNameToGet)
        {
            if (string.IsNullOrEmpty(keys.ToStringFromObject())) return null;

            List<string> keyList = new List<string>();

            if (keys is Newtonsoft.Json.Linq.JArray)
                (keys as Newtonsoft.Json.Linq.JArray).ToList().ForEach(x => keyList.Add(x.ToString()));
            if (keys is List<string>)
                keyList = keys as List<string>;
            if (keys is List<object>)
                (keys as List<object>).ForEach(x => keyList.Add(System.Convert.ToString(x)));

            if (!keyList.Any()) return null;
            // keyList is statically a List<string>, so this call resolves to the List<string>
            // overload, not back to this one.
            return GetItemValueFromKeys(entityName, keyList, propNameToGet);
        }
        private object[] GetItemValueFromKeys(string entityName, Newtonsoft.Json.Linq.JArray keys, string propNameToGet)
        {
            var keyStrings = keys.ToList().Cast<string>().ToList();

            return GetItemValueFromKeys(entityName, keyStrings, propNameToGet);
        }

        /// <summary>
        /// Returns one value per key, in key order, read from the named property of each core
        /// entity.
        /// </summary>
        private object[] GetItemValueFromKeys(string entityName, List<string> keys, string propNameToGet)
        {

            List<object> values = new List<object>();

            foreach (var key in keys)
            {
                var obj = Core.GetEntityItem(entityName, key);
                var value = ((Newtonsoft.Json.Linq.JValue)obj[propNameToGet]).Value;  // For string value won't be quoted characters
                values.Add(value);
            }
            return values.ToArray();
        }
        /// <summary>
        /// Normalizes keys the same way as GetItemValueFromKeys, except that JArray items are read
        /// with ToObject&lt;string&gt;. The result is an array of arrays: one inner array per key,
        /// with one entry per requested property in the order given.
        /// </summary>
        private object[] GetItemValuesFromKeys(string entityName, object bag, params string[] propNameToGet)
        {
            if (string.IsNullOrEmpty(bag.ToStringFromObject())) return null;

            List<string> keyList = new List<string>();

            if (bag is Newtonsoft.Json.Linq.JArray)
                (bag as Newtonsoft.Json.Linq.JArray).ToList().ForEach(x => keyList.Add(x.ToObject<string>()));
            if (bag is List<string>)
                keyList = bag as List<string>;
            if (bag is List<object>)
                (bag as List<object>).ForEach(x => keyList.Add(System.Convert.ToString(x)));

            if (!keyList.Any()) return null;
            return GetItemValuesFromKeys(entityName, keyList, propNameToGet);
        }
        private object[] GetItemValuesFromKeys(string entityName, Newtonsoft.Json.Linq.JArray keys, params string[] propNameToGet)
        {
            var keyStrings = keys.ToList().Cast<string>().ToList();

            return GetItemValuesFromKeys(entityName, keyStrings, propNameToGet);
        }

        private object[] GetItemValuesFromKeys(string entityName, List<string> keys, params string[] propNameToGet)
        {

            List<object> recValues = new List<object>();

            foreach (var key in keys)
            {
                var obj = Core.GetEntityItem(entityName, key);
                List<object> values = new List<object>();
                foreach(var prop in propNameToGet)
                {
                    var value = ((Newtonsoft.Json.Linq.JValue)obj[prop]).Value;  // For string value won't be quoted characters
                    values.Add(value);
                }
                recValues.Add(values.ToArray());
            }
            return recValues.ToArray();
        }
        /// <summary>
        /// Maps each value to the "key" of the first core entity whose valueProp equals it. Values
        /// with no match add nothing, so the result can be shorter than the input and positions
        /// need not line up.
        /// </summary>
        private object[] GetItemKeysFromValues(string entityName,  string valueProp, List<string> values)
        {
            List<object> keys = new List<object>();

            foreach (var val in values)
            {
                foreach(var row in Core.GetEntityData<Newtonsoft.Json.Linq.JObject>(entityName, valueProp, val))
                {
                    keys.Add(row["key"]);
                    break;
                }
            }
            return keys.ToArray();
        }
    }
}
