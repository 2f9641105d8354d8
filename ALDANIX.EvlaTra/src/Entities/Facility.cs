/*
 * Translates RASCLIENTS rows into FacilityInfo items for the core store, either one row by ORIGREC
 * or every row page by page through a callback. Conversion starts from the stored item with the
 * same ORIGREC key when there is one. Values stored only in the store therefore survive, while the
 * mapped columns overwrite theirs. UpdateItem sets the DataSynchronized flag on incoming items and
 * writes them back. AddNewItem writes nothing.
 */
using ALDANIX.Business.Entity;
using ALDANIX.Business.Responses;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Settings;
using Newtonsoft.Json.Linq;
using ALDANIX.Business;

namespace ALDANIX.EvlaTra.Entities
{
    public class Facility : IEntity
    {
        private AppSettings Settings => Globals.Settings;
        private ICoreConnection Core => Globals.Core;
        private SyncSettings SyncSettings => Globals.SyncSettings;

        /// <summary>
        /// Reports success without storing anything.
        /// </summary>
        public MessageResponse AddNewItem(string itemJson)
        {
            return new MessageResponse { Result = true };
        }

        public MessageResponse UpdateItem(string origRec, string itemJson)
        {
            // Empty or unreadable JSON that deserializes to null is reported as success, with no
            // write.
            var item = FileCache.Deserialize<FacilityInfo>(itemJson);

            if (item == null) { return new MessageResponse { Result = true }; }

            // The store is written only when the flag is still false. An item that is already
            // synchronized is not written again. Either way, the call reports success.
            if (!item.DataSynchronized)
            {
                item.DataSynchronized = true;
                Core.AddOrUpdateEntityItem("Facility", item);
            }

            return new MessageResponse { Result = true };
        }

        public object GetALDANIXModel(string origrec)
        {
            // Only the first matching row is converted. When no row matches, the method returns
            // null.
            var dt = DataAccess.GetDataTable("SELECT * FROM RASCLIENTS WHERE ORIGREC = @origrec",
                new Dictionary<string, object>() { { "origrec", origrec } });
            foreach (DataRow row in dt.Rows)
            {
                return ConvertToALDANIX(row);
            }

            return null;
        }

        public void GetEachRecord(Action<object> processRecord)
        {

            // The loop stops once moreRecords is set, which happens when a page returns fewer than
            // 100 rows. An empty table gives one empty page and no callbacks.
            var query = "SELECT * FROM RASCLIENTS";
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
                    FacilityInfo newItem = ConvertToALDANIX(row);
                    if (newItem != null)
                        processRecord(newItem);
                }
                // The next bounds follow from the last ones: after 1 and 100, the next request
                // asks for 101 to 201, then 202 to 302.
                startRow = endRow + 1;
                endRow = startRow + 100;
            }
        }

        private FacilityInfo ConvertToALDANIX(DataRow row)
        {
            var item = new FacilityInfo();
            string origrec = Convert.ToString(row["ORIGREC"].DbNullToNull());
            // Merging into the stored copy keeps the store key and any fields not mapped below. A
            // new FacilityInfo is used only when nothing is stored under this ORIGREC.
            var repoitem = Core.GetEntityItemByLimsKey("Facility", Globals.KeyName, origrec);
            if (repoitem != null)
            {
                item = repoitem.ToObject<FacilityInfo>();
            }
            // The ORIGREC key is set even on a new item, so later lookups by Globals.KeyName find
            // it.
            item.UpsertKey(Globals.KeyName, origrec);

            item.LimsId = Convert.ToString(row["RASCLIENTID"].DbNullToNull());
            item.Address = Convert.ToString(row["ADRESS"].DbNullToNull());
            item.Category = Convert.ToString(row["CATEGORY"].DbNullToNull());
            item.City = Convert.ToString(row["CITY"].DbNullToNull());
            item.Name = Convert.ToString(row["COMPNAME"].DbNullToNull());
            item.Country = Convert.ToString(row["COUNTRY"].DbNullToNull());
            item.DefaultContactLastName = Convert.ToString(row["DEFAULTCONTACT"].DbNullToNull());
            item.Department = Convert.ToString(row["DEPT"].DbNullToNull());
            item.HL7Id = Convert.ToString(row["HL7_ID"].DbNullToNull());
            item.HL7PdfKey = Convert.ToString(row["HL7_PDF_KEY"].DbNullToNull());
            item.LabType = Convert.ToString(row["LABTYPE"].DbNullToNull());
            item.Owner = Convert.ToString(row["OWNER"].DbNullToNull());
            item.ParentOrganization = Convert.ToString(row["PARENTORG"].DbNullToNull());
            item.Pob = Convert.ToString(row["POB"].DbNullToNull());
            item.PhoneFax = Convert.ToString(row["PRIMARYFAX"].DbNullToNull());
            item.PhoneMain = Convert.ToString(row["PRIMARYPHONE"].DbNullToNull());
            item.Printer = Convert.ToString(row["PRINTER"].DbNullToNull());
            item.ProviderType = Convert.ToString(row["PROVIDERTYPE"].DbNullToNull());
            item.State = Convert.ToString(row["STATE"].DbNullToNull());
            item.Status = Convert.ToString(row["STATUS"].DbNullToNull());
            item.Url = Convert.ToString(row["URL"].DbNullToNull());
            item.VmdPath = Convert.ToString(row["VMDPATH"].DbNullToNull());
            item.ZipCode = Convert.ToString(row["ZIP"].DbNullToNull());

            // The local time of conversion is stamped on every call, even when no column changed.
            item.Stamp = DateTime.Now;

            return item;
        }

        private Dictionary<string, object> ConvertToSL(FacilityInfo item)
        {
            return new Dictionary<string, object>
            {
                { "ORIGREC", item.GetKey(Globals.KeyName)},
                { "RASCLIENTID", item.LimsId },
                { "CATEGORY", item.Category},
                { "CITY",  item.City },
                { "COMPNAME", item.Name },
                { "COUNTRY", item.Country },
                { "DEFAULTCONTACT", item.DefaultContactLastName },
                { "DEPT", item.Department },
                { "HL7_ID", item.HL7Id },
                { "HL7_PDF_KEY", item.HL7PdfKey },
                { "LABTYPE", item.LabType },
                { "OWNER", item.Owner },
                { "PARENTORG", item.ParentOrganization },
                { "POB",  item.Pob },
                { "PRIMARYFAX", item.PhoneFax },
                { "PRIMARYPHONE", item.PhoneMain },
                { "PRINTER" ,item.Printer },
                { "PROVIDERTYPE",  item.ProviderType },
                { "STATE", item.State },
                { "STATUS", item.Status },
                { "URL", item.Url },
                { "VMDPATH",  item.VmdPath },
                { "ZIP", item.ZipCode }
            };
        }
    }
}
