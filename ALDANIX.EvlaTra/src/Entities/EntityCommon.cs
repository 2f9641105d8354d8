/*
 * Finds records in the core entity store and adds them when they are missing, returning typed
 * objects to callers such as Patient. Each helper first queries the store through Core, by LimsId,
 * LimsPID, TestCode, Name or the Globals.KeyName key. On a miss, most helpers find the source
 * row's ORIGREC with a parameterized DataAccess query, build a model with the entity translator
 * from Common.GetEntityTranslator, and save it with AddOrUpdateEntityItem. They then return the
 * saved JSON converted back to the typed object. The folder-number helpers repeat this for each
 * row and collect the results into lists.
 */
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Entity;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ALDANIX.EvlaTra.Entities
{
    static class EntityCommon
    {
        /// <summary>
        /// Shared store connection from Globals; every helper reads from and writes to the store
        /// through it.
        /// </summary>
        static public ICoreConnection Core => Globals.Core;

        static public PatientInsuranceInfo GetOrAddPatientInsurance(string origrec)
        {
            // A blank or whitespace-only ORIGREC gives null before the store is touched. Unlike
            // the other helpers, the ORIGREC is passed straight to the translator, with no SQL
            // lookup of its own.
            if (string.IsNullOrEmpty(origrec.Trim()))
                return null;
            var item = Core.GetEntityItemByLimsKey<PatientInsuranceInfo>("PatientInsurance", Globals.KeyName, origrec);

            if (item != null)
                return item;

            var obj = Common.GetEntityTranslator("PatientInsurance").GetALDANIXModel(origrec);
            if (obj == null)
                return null;

            // The caller receives the item as the store returned it, converted from its JSON form,
            // not the object built by the translator.
            var data = Core.AddOrUpdateEntityItem("PatientInsurance", (obj as PatientInsuranceInfo));
            return data.ToObject<PatientInsuranceInfo>();
        }

        static public PhysicianInfo GetOrAddPhysicianByContactID(string contactID)
        {
            // Physicians are matched on LimsId equal to the contact ID. If several match, the
            // first one returned by the store wins.
            var list = Core.GetEntityData<PhysicianInfo>(
                            "Physician",
                            "LimsId",
                            contactID
                            );
            if (list != null && list.Any())
                return list.First();
            //NO physician, grab the info from RASCLIENTCONTACS and add it to the Entity List

            var entityTranslator = Common.GetEntityTranslator("Physician");
            // Only contacts whose type is CLINICIAN in any letter case qualify. A null contact ID
            // is sent as an empty string, so it can only match an empty CONTACTID. Only the first
            // row's ORIGREC is used.
            var dt = DataAccess.GetDataTable("SELECT [ORIGREC] FROM [RASCLIENTCONTACTS] WHERE upper(contacttype)='CLINICIAN' and CONTACTID = @contactid",
                                new Dictionary<string, object>() { { "contactid", contactID ?? string.Empty } });

            if (dt.Rows.Count == 0)
                return null;

            string origrec = Convert.ToString(dt.Rows[0]["ORIGREC"]);
            var obj = entityTranslator.GetALDANIXModel(origrec);
            var data = Core.AddOrUpdateEntityItem("Physician", (obj as PhysicianInfo));

            return data.ToObject<PhysicianInfo>();
        }

        static public FacilityInfo GetOrAddFacilityByRasClient(string rasClientId)
        {
            // Only null or empty IDs stop here. A whitespace-only ID goes on to both lookups.
            if (string.IsNullOrEmpty(rasClientId))
                return null;

            // The client ID "internal", in any letter case, is looked up as the OBDELIO client,
            // both in the store and in RASCLIENTS.
            if (rasClientId.ToLower() == "internal")
                rasClientId = "OBDELIO";

            var list = Core.GetEntityData<FacilityInfo>(
                "Facility",
                "LimsId",
                rasClientId
            );

            if (list != null && list.Any())
                return list.First();

            //NO facility, grab the info from RASCLIENTS and add it to the Entity List
            var entityTranslator = Common.GetEntityTranslator("Facility");

            var dt = DataAccess.GetDataTable("Select [ORIGREC] from RASCLIENTS Where RASCLIENTID = @rasclientid",
                                new Dictionary<string, object> () { { "rasclientid", rasClientId } });

            if (dt.Rows.Count == 0)
                return null;

            string origrec = Convert.ToString(dt.Rows[0]["ORIGREC"]);
            var obj = entityTranslator.GetALDANIXModel(origrec);
            var data = Core.AddOrUpdateEntityItem("Facility", (obj as FacilityInfo));

            return data.ToObject<FacilityInfo>();
        }

        static public PatientInfo GetOrAddPatientByPID(string pid)
        {
            //PID is equal to the LimsPID
            var list = Core.GetEntityData<PatientInfo>(
                "Patient", "LimsPID", pid
                );

            if (list != null && list.Any())
                return list.First();

            var entityTranslator = Common.GetEntityTranslator("Patient");
            var dt = DataAccess.GetDataTable("Select [ORIGREC] from Patients Where PID = @pid",
                new Dictionary<string, object>() { { "pid", pid ?? string.Empty } });

            if (dt.Rows.Count == 0)
                return null;

            string origrec = Convert.ToString(dt.Rows[0]["ORIGREC"]);
            var obj = entityTranslator.GetALDANIXModel(origrec);
            // The Patient translator returns null for a row with no first name, so such patients
            // are never added here and the caller gets null.
            if (obj == null)
                return null;
            var data = Core.AddOrUpdateEntityItem("Patient", (obj as PatientInfo));

            return data.ToObject<PatientInfo>();
        }

        static public List<DrugInfo> GetOrAddDrugsForTestOrder(string folderNo)
        {
            // Each medication row of the folder is joined to its drug record. If the same drug
            // appears twice on the folder, it is processed twice and appears twice in the result.
            var dt = DataAccess.GetDataTable("SELECT CM.DRUG_ID, D.DRUGID, D.ORIGREC FROM CENTRALRECV_MEDICATIONS CM inner join COMERCIALDRUGS D on CM.DRUG_ID = D.DRUGID where FOLDERNO = @folderno",
                new Dictionary<string, object>() { { "folderno", folderNo ?? string.Empty } });

            List<DrugInfo> returnList = new List<DrugInfo>();

            foreach (DataRow row in dt.Rows)
            {

                string origrec = Convert.ToString(row["ORIGREC"]);
                // The drug is looked up in the store by its ORIGREC under Globals.KeyName. A hit
                // is added as is, without retranslating the row.
                var item = Core.GetEntityItemByLimsKey("Drug", Globals.KeyName, origrec);

                if (item != null)
                {
                    returnList.Add(item.ToObject<DrugInfo>());
                }
                else
                {
                    var entityTranslator = Common.GetEntityTranslator("Drug");
                    var obj = entityTranslator.GetALDANIXModel(origrec);
                    // Drugs whose translation comes back null are left out, and the loop goes on
                    // with the next row.
                    if (obj == null) continue;
                    var data = Core.AddOrUpdateEntityItem("Drug", (obj as DrugInfo));
                    returnList.Add(data.ToObject<DrugInfo>());
                }
            }
            return returnList;
        }

        static public List<IcdCodeInfo> GetOrAddIcdCodesForTestOrder(string folderNo)
        {
            var dt = DataAccess.GetDataTable("SELECT * FROM CENTRALRECEIVING_ICD where FOLDERNO = @folderno",
                new Dictionary<string, object>() { { "folderno", folderNo ?? string.Empty } });

            List<IcdCodeInfo> returnList = new List<IcdCodeInfo>();
            foreach (DataRow row in dt.Rows)
            {
                // Each ICD row of the folder gives a code, which is resolved only against ICD_CODE
                // rows whose version has STATUS 'Released'.
                string icdCode = Convert.ToString(row["ICD9_CODE"]);
                var icdQuery = DataAccess.GetDataTable(@"SELECT ICD9_CODE,DESCRIPTION,ORIGREC FROM ICD_CODE WHERE ICD9_CODE = @icdcode AND exists(
                                select 1
                                from ICD_CODE_VERSION
                                where VERSION = ICD_CODE.VERSION
                                and STATUS = 'Released')",
                                new Dictionary<string, object>() { { "icdcode", icdCode } });
                // A code with no released version is skipped without notice. If several released
                // rows match, only the first ORIGREC is used.
                if (icdQuery.Rows.Count >= 1)
                {
                    string origrec = Convert.ToString(icdQuery.Rows[0]["ORIGREC"]);
                    var item = Core.GetEntityItemByLimsKey("IcdCode", Globals.KeyName, origrec);
                    if (item != null)
                    {
                        returnList.Add(item.ToObject<IcdCodeInfo>());
                    }
                    else
                    {
                        var entityTranslator = Common.GetEntityTranslator("IcdCode");
                        var obj = entityTranslator.GetALDANIXModel(origrec);
                        item = Core.AddOrUpdateEntityItem("IcdCode", (obj as IcdCodeInfo));
                        returnList.Add(item.ToObject<IcdCodeInfo>());
                    }
                }
            }
            return returnList;
        }

        static public List<AnalyteInfo> GetOrAddAnalytesForTestOrder(string folderNo)
        {
            // Tasks are selected by EXTERNAL_ID equal to the folder number. Each task's TestCode
            // names the analyte.
            var dt = DataAccess.GetDataTable("SELECT * FROM CENTRALRECEIVETASKS where EXTERNAL_ID = @folderno",
                new Dictionary<string, object>() { { "folderno", folderNo ?? string.Empty } });
            List<AnalyteInfo> returnList = new List<AnalyteInfo>();
            foreach (DataRow row in dt.Rows)
            {
                string analyteId = Convert.ToString(row["TestCode"]);
                // A TestCode of "0" is skipped, so no analyte is looked up or added for that task.
                if (analyteId != "0")
                {
                    var list = Core.GetEntityData<AnalyteInfo>(
                                "Analyte",
                                "TestCode",
                                analyteId
                                );

                    // A single TestCode can match several stored analytes, and all of them are
                    // added.
                    if (list != null && list.Any())
                        returnList.AddRange(list);
                    else
                    {
                        var analyteQuery = DataAccess.GetDataTable("Select ORIGREC From ANALYTES Where TESTCODE = @testcode",
                            new Dictionary<string, object>() { { "testcode", analyteId } });

                        // A TestCode missing from ANALYTES makes the whole call return null, and
                        // any analytes already collected are dropped.
                        if (analyteQuery.Rows.Count == 0)
                            return null;

                        // Column 0 is ORIGREC, the only column the query selects.
                        string origrec = Convert.ToString(analyteQuery.Rows[0][0]);
                        var entityTranslator = Common.GetEntityTranslator("Analyte");
                        var obj = entityTranslator.GetALDANIXModel(origrec);
                        var data = Core.AddOrUpdateEntityItem("Analyte", (obj as AnalyteInfo));
                        returnList.Add(data.ToObject<AnalyteInfo>());
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Insurance providers are matched by exact name, both in the store and in
        /// OBDELIO_PROVIDERS.
        /// </summary>
        static public InsuranceProviderInfo GetOrAddInsuranceProviderByName(string name)
        {
            // Trimming is used only for the blank check. The name as given, untrimmed, is what
            // both the store and OBDELIO_PROVIDERS are matched on.
            if (string.IsNullOrEmpty(name.Trim()))
                return null;

            var list = Core.GetEntityData<InsuranceProviderInfo>(
                            "InsuranceProvider", "Name", name
                        );

            if (list.Any())
                return list.First();

            //NO insurance company, grab the info from OBDELIO_PROVIDERS and add it to the Entity List
            var entityTranslator = Common.GetEntityTranslator("InsuranceProvider");
            var dt = DataAccess.GetDataTable("SELECT [ORIGREC] FROM OBDELIO_PROVIDERS Where NAME = @name",
                new Dictionary<string, object>() { { "name", name } });
            if (dt.Rows.Count == 0)
                return null;
            string origrec = Convert.ToString(dt.Rows[0]["ORIGREC"]);
            var obj = entityTranslator.GetALDANIXModel(origrec);
            var data = Core.AddOrUpdateEntityItem("InsuranceProvider", (obj as InsuranceProviderInfo));

            return data.ToObject<InsuranceProviderInfo>();
        }
    }
}
