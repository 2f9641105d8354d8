/*
 * Emits test profile records for the sync from active standing orders. The add, update and
 * single-model members return success or null without touching any data. GetEachRecord reads
 * distinct group, usage and client combinations and resolves each client to a facility. It then
 * loads the profile's tests with SQL chosen by usage and passes one TestProfileInfo per test row
 * to the callback.
 */
using ALDANIX.Business.Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALDANIX.EvlaTra.Entities
{
    public class TestProfile: IEntity
    {
        private AppSettings Settings => Globals.Settings;
        private ALDANIX.Business.DataSynchronization.ICoreConnection Core => Globals.Core;
        private ALDANIX.Business.Settings.SyncSettings SyncSettings => Globals.SyncSettings;

        /// <summary>
        /// Adds are acknowledged with Result true and nothing is written; UpdateItem below behaves
        /// the same way.
        /// </summary>
        public  ALDANIX.Business.Responses.MessageResponse AddNewItem(string itemJson)
        {
            return new ALDANIX.Business.Responses.MessageResponse() { Result = true };
        }
        public  ALDANIX.Business.Responses.MessageResponse UpdateItem(string origRec, string itemJson)
        {
            return new ALDANIX.Business.Responses.MessageResponse() { Result = true };
        }
        /// <summary>
        /// There is no single-profile lookup, so callers always get null.
        /// </summary>
        public object GetALDANIXModel(string origrec)
        {
            return null;
        }

        public void GetEachRecord(Action<object> processRecord)
        {
            // DISTINCT over group, usage and client means a group used by several clients yields
            // one row per client, and each row produces its own records.
            string sql = "select distinct rs.TESTGROUPNAME,tgn.USAGE,rs.RASCLIENTID from RASCLIENT_STANDINGORDERS rs inner join TESTGROUPNAMES tgn on rs.TESTGROUPNAME = tgn.TESTGROUPNAME where rs.STATUS = 'Active'";
            var dtStandingOrderProfiles = DataAccess.GetDataTable(sql);
            List<string> processed = new List<string>();
            bool dataSet1 = true, dataSet2 = true;
            foreach (System.Data.DataRow profile in dtStandingOrderProfiles.Rows)
            {
                // Rows are skipped only while this flag is unset; it starts set, so every
                // row is processed.
                if (!dataSet1 && profile["TESTGROUPNAME"].ToString() != "EXAMPLE HEALTH GROUP-PANEL-A")
                    continue;
                dataSet1 = true;

                string profileName = profile["TESTGROUPNAME"].ToString();

                string usage = profile["USAGE"].ToString();
                var facility = EntityCommon.GetOrAddFacilityByRasClient(profile["RASCLIENTID"].ToString());
                // Rows whose client resolves to no facility are skipped and emit nothing.
                if (facility == null) continue;
                string facilityKey = facility.Key;

                // Usage is compared case-insensitively. Any other value, including an empty one,
                // takes the urine query.
                if (usage.ToLower() == "oral fluid")
                {
                    sql = DataAccess.GetResourceText("OralTestProfile_GetTests.sql");
                    sql = @"select Distinct Synonim as TESTGROUPNAME, NamingConvention as CATEGORY,	TESTGROUPNAMES.CATEGORY as Cat2 FROM TESTGROUPSYNONIMS Inner Join TESTGROUPNAMES on TESTGROUPNAMES.TESTGROUPNAME = TESTGROUPSYNONIMS.TESTGROUPNAME WHERE(NAMINGCONVENTION = 'Quant') AND EXISTS(select 1 from TESTGROUPNAMES where TESTGROUPNAME = TESTGROUPSYNONIMS.TESTGROUPNAME and CATEGORY in ('OF Quantitative', 'OF Custom Codes') and STATUS = 'Active') AND EXISTS(select 1 from CONDITIONTESTTRIGGERS ctt where TESTGROUPNAME = TESTGROUPSYNONIMS.TESTGROUPNAME AND testcode in (select ctt1.testcode from CONDITIONTESTTRIGGERS ctt1 where ctt1.TESTGROUPNAME = @profilename))";
                }
                else
                {
                    sql = DataAccess.GetResourceText("UrineProfile_GetTests.sql");
                }
                // Every @profilename is replaced by the name as a quoted literal with doubled
                // quotes, so A'B becomes 'A''B'.
                sql = sql.Replace("@profilename", $"'{profileName.Replace("'", "''")}'");
                var dtTests = DataAccess.GetDataTable(sql);
                foreach (System.Data.DataRow test in dtTests.Rows)
                {
                    // Tests are likewise skipped only while this flag is unset; it starts set,
                    // so every test row of every profile is processed.
                    if (!dataSet2 && (test["TESTGROUPNAME"].ToString() != "MDA/MDEA/MDMA" || test["CATEGORY"].ToString() != "Quant" || test["CAT2"].ToString() != "Urine NextGen Menu"))
                        continue;

                    dataSet2 = true;
                    string testName = test["TESTGROUPNAME"].ToString();
                    string category = test["CATEGORY"].ToString();
                    string cat2 = test["CAT2"].ToString();

                    // Each test row yields a record with the profile name, the test's category and
                    // the facility key, so a profile with three tests emits three records sharing
                    // one name.
                    TestProfileInfo profileInfo = new TestProfileInfo();
                    profileInfo.Category = category;
                    profileInfo.FacilityKey = facilityKey;
                    profileInfo.Name = profileName;
                    processRecord(profileInfo);

                }

            }

        }

        private object ConvertToALDANIX(System.Data.DataRow row)
        {
            return null;
        }

       
    }
}
