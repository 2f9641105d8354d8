using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ALDANIX.EvlaTra.Entities
{
    /// <summary>
    /// Translator for ANALYTES rows, found again in the store by TestCode. Adding and updating
    /// items are no-ops.
    /// </summary>
    public class Analyte : IEntity
    {
        private AppSettings Settings => Globals.Settings;
        private ICoreConnection Core => Globals.Core;
        private SyncSettings SyncSettings => Globals.SyncSettings;

        public MessageResponse AddNewItem(string itemJson)
        {
            return new MessageResponse { Result = true };
        }

        public MessageResponse UpdateItem(string origRec, string itemJson)
        {
            return new MessageResponse { Result = true };
        }

        public object GetALDANIXModel(string origrec)
        {
            var dt = DataAccess.GetDataTable("SELECT ORIGREC, TESTCODE, ANALYTE, UNITS FROM ANALYTES WHERE ORIGREC = @origrec",
                new Dictionary<string, object>() { { "origrec", origrec } });
            foreach (DataRow row in dt.Rows)
            {
                return ConvertToALDANIX(row);
            }
            return null;
        }

        public void GetEachRecord(Action<object> processRecord)
        {

            var query = "SELECT ORIGREC, TESTCODE, ANALYTE, UNITS FROM ANALYTES";
            bool moreRecords = false;
            int startRow = 1;
            int endRow = 100;
            while (!moreRecords)
            {
                var dt = DataAccess.GetPageDataTable(query, null, startRow, endRow);
                if (dt.Rows.Count < 100)
                {
                    moreRecords = true;
                }
                foreach (DataRow row in dt.Rows)
                {
                    AnalyteInfo newItem = ConvertToALDANIX(row);
                    if (newItem != null)
                        processRecord(newItem);
                }
                startRow = endRow + 1;
                endRow = startRow + 100;
            }
        }

        private AnalyteInfo ConvertToALDANIX(DataRow row)
        {
            var item = new AnalyteInfo();
            string origrec = Convert.ToString(row["ORIGREC"].DbNullToNull());
            item.UpsertKey(Globals.KeyName, origrec);
            item.TestCode = Convert.ToString(row["TESTCODE"].DbNullToNull());
            item.Name = Convert.ToString(row["ANALYTE"].DbNullToNull());
            item.Units = Convert.ToString(row["UNITS"].DbNullToNull());
            return item;
        }
    }
}
