/*
 * Reads ICD codes into IcdCodeInfo items, limited to codes whose version has STATUS 'Released' in
 * ICD_CODE_VERSION. GetALDANIXModel converts one row chosen by ORIGREC. GetEachRecord pages
 * through all released codes, 300 rows at a time, and hands each item to a callback. Adding and
 * updating items only report success.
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
    public class IcdCode : IEntity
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
            // An ORIGREC whose code version is not released matches no row, so the method returns
            // null.
            var dt = DataAccess.GetDataTable(@"SELECT ICD9_CODE,DESCRIPTION,ORIGREC FROM ICD_CODE WHERE ORIGREC = @origrec AND exists(
                                select 1
                                from ICD_CODE_VERSION
                                where VERSION = ICD_CODE.VERSION
                                and STATUS = 'Released')",
                                new Dictionary<string, object>() { { "origrec", origrec } });
            foreach (DataRow row in dt.Rows)
            {
                return ConvertToALDANIX(row);
            }
            return null;
        }

        public void GetEachRecord(Action<object> processRecord)
        {

            var query = @"SELECT ICD9_CODE,DESCRIPTION,ORIGREC FROM ICD_CODE
                            where exists (
                                select 1
                                from ICD_CODE_VERSION
                                where VERSION = ICD_CODE.VERSION
                                and STATUS = 'Released')";
            bool moreRecords = false;
            int startRow = 1;
            int endRow = 300;
            while (!moreRecords)
            {
                var dt = DataAccess.GetPageDataTable(query, null, startRow, endRow);
                // The loop stops after the first page holding fewer than 300 rows. After bounds 1
                // and 300, the next request asks for 301 to 601.
                if (dt.Rows.Count < 300)
                {
                    moreRecords = true;
                }
                foreach (DataRow row in dt.Rows)
                {
                    IcdCodeInfo newItem = ConvertToALDANIX(row);
                    if (newItem != null)
                        processRecord(newItem);
                }
                startRow = endRow + 1;
                endRow = startRow + 300;
            }
        }

        /// <summary>
        /// A fresh item is built each time, with no merge from the store, so only the key, code and
        /// description are filled.
        /// </summary>
        private IcdCodeInfo ConvertToALDANIX(DataRow row)
        {
            var item = new IcdCodeInfo();
            string origrec = Convert.ToString(row["ORIGREC"].DbNullToNull());
            item.UpsertKey(Globals.KeyName, origrec);
            item.Code = Convert.ToString(row["ICD9_CODE"].DbNullToNull());
            item.Description = Convert.ToString(row["DESCRIPTION"].DbNullToNull());
            return item;
        }
    }
}
