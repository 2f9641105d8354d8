/*
 * Converts OBDELIO_PROVIDERS rows into InsuranceProviderInfo items. GetALDANIXModel converts the
 * first row with a given ORIGREC, and GetEachRecord pages through the whole table, 100 rows at a
 * time, handing each item to a callback. Items are built fresh from the row, not merged with
 * anything already in the store.
 */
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
    /// Translator for OBDELIO_PROVIDERS rows. Adding and updating items are no-ops.
    /// </summary>
    public class InsuranceProvider : IEntity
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
            // Returns null when no row carries the ORIGREC.
            var dt = DataAccess.GetDataTable("SELECT * FROM OBDELIO_PROVIDERS WHERE ORIGREC = @origrec",
                new Dictionary<string, object>() { { "origrec", origrec } });
            foreach (DataRow row in dt.Rows)
            {
                return ConvertToALDANIX(row);
            }
            return null;
        }

        public void GetEachRecord(Action<object> processRecord)
        {

            var query = "SELECT * FROM OBDELIO_PROVIDERS";
            bool moreRecords = false;
            int startRow = 1;
            int endRow = 100;
            while (!moreRecords)
            {
                var dt = DataAccess.GetPageDataTable(query, null, startRow, endRow);
                // Paging stops after the first page holding fewer than 100 rows. The bounds then
                // move from 1 and 100 to 101 and 201.
                if (dt.Rows.Count < 100)
                {
                    moreRecords = true;
                }
                foreach (DataRow row in dt.Rows)
                {
                    InsuranceProviderInfo newItem = ConvertToALDANIX(row);
                    if (newItem != null)
                        processRecord(newItem);
                }
                startRow = endRow + 1;
                endRow = startRow + 100;
            }
        }

        private InsuranceProviderInfo ConvertToALDANIX(DataRow row)
        {
            var item = new InsuranceProviderInfo();
            string origrec = Convert.ToString(row["ORIGREC"].DbNullToNull());
            // The ORIGREC becomes the item's key under Globals.KeyName, which is how EntityCommon
            // finds it again in the store.
            item.UpsertKey(Globals.KeyName, origrec);

            item.Address = Convert.ToString(row["ADRESS"].DbNullToNull());
            item.Category = Convert.ToString(row["CATEGORY"].DbNullToNull());
            item.City = Convert.ToString(row["CITY"].DbNullToNull());
            item.Name = Convert.ToString(row["NAME"].DbNullToNull());
            // The country is fixed rather than read from the row.
            item.Country = "USA";
            item.State = Convert.ToString(row["STATE"].DbNullToNull());
            item.ZipCode = Convert.ToString(row["ZIP"].DbNullToNull());
            item.Stamp = DateTime.Now;

            return item;
        }

    }
}
