/*
 * Publishes LIMS test synonyms to Core as TestInfo models. Only active test groups whose naming
 * convention is Quant, Qual, Reflex or Urine are included. Rows come either singly by ORIGREC or
 * in pages of about 300, and each row becomes a fresh model keyed by its ORIGREC. Inbound add and
 * update requests are accepted as successes but write nothing.
 */
namespace ALDANIX.EvlaTra.Entities
{
    using System;
    using System.Data;
    using Business.DataSynchronization;
    using Business.Responses;
    using Business.Settings;
    using ALDANIX.Business;
    using ALDANIX.Business.Entity;
    using ALDANIX.Business.Helpers;

    public class Test : IEntity
    {
        private AppSettings Settings => Globals.Settings;

        private ICoreConnection Core => Globals.Core;

        private SyncSettings SyncSettings => Globals.SyncSettings;

        /// <inheritdoc />
        public MessageResponse AddNewItem(string itemJson)
        {
            // Accepts the request and writes nothing, so tests flow only from the LIMS into Core.
            return new MessageResponse { Result = true };
        }

        /// <inheritdoc />
        public MessageResponse UpdateItem(string origRec, string itemJson)
        {
            // Accepts the request and writes nothing.
            return new MessageResponse { Result = true };
        }

        /// <inheritdoc />
        public object GetALDANIXModel(string origrec)
        {
            long origrecId;
            if (!long.TryParse(origrec, out origrecId))
                return null;

            // The join supplies CATEGORY from the group. A synonym that is not in an active group
            // with one of the four conventions returns null, just like a non-numeric key.
            DataTable dataTable = DataAccess.GetDataTable(
                $"select tgs.ORIGREC, tgs.SYNONIM, tgs.NamingConvention, tgn.CATEGORY " +
                $"from TESTGROUPSYNONIMS tgs " +
                $"Inner join TESTGROUPNAMES tgn on tgn.TESTGROUPNAME = tgs.TESTGROUPNAME " +
                $"where tgs.ORIGREC = {origrecId} and (NAMINGCONVENTION = 'Quant' or NAMINGCONVENTION = 'Qual' or NAMINGCONVENTION = 'Reflex' or NAMINGCONVENTION = 'Urine') and tgn.STATUS = 'Active'");

            // Only the first matching row is used.
            foreach (DataRow dataRow in dataTable.Rows)
                return ConvertToALDANIX(dataRow);

            return null;
        }

        public void GetEachRecord(Action<object> processRecord)
        {
            string gq =
                $"select tgs.ORIGREC, tgs.SYNONIM, tgs.NamingConvention, tgn.CATEGORY from TESTGROUPSYNONIMS tgs Inner join TESTGROUPNAMES tgn on tgn.TESTGROUPNAME = tgs.TESTGROUPNAME " +
                $"where(NAMINGCONVENTION = 'Quant' or NAMINGCONVENTION = 'Qual' or NAMINGCONVENTION = 'Reflex' or NAMINGCONVENTION = 'Urine') and tgn.STATUS = 'Active'";
            bool hasNext = false;
            int rowStart = 1;
            int rowEnd = 300;
            while (!hasNext)
            {
                DataTable dataTable = DataAccess.GetPageDataTable(gq, null, rowStart, rowEnd);
                // A page with fewer than 300 rows ends the loop after it is processed.
                if (dataTable.Rows.Count < 300)
                    hasNext = true;
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    TestInfo testInfo = ConvertToALDANIX(dataRow);
                    if (testInfo  != null)
                        processRecord(testInfo);
                }

                // Traced windows: 1–300, then 301–601, then 602–902, with each later window
                // spanning 301 rows.
                rowStart = rowEnd + 1;
                rowEnd = rowStart + 300;
            }
        }

        /// <summary>
        /// Converts traspective Lims model to ALDANIX format
        /// </summary>
        /// <param name="row">The row to convert</param>
        /// <returns>Data model object</returns>
        private TestInfo ConvertToALDANIX(DataRow row)
        {
            // No Core lookup happens here, so every call builds a new model from the row alone,
            // keyed by ORIGREC under Globals.KeyName.
            TestInfo testInfo = new TestInfo();
            string origRec = Convert.ToString(row["ORIGREC"].DbNullToNull());
            testInfo.UpsertKey(Globals.KeyName, origRec);
            testInfo.Name = Convert.ToString(row["SYNONIM"].DbNullToNull()); // Name of test
            testInfo.Category = Convert.ToString(row["CATEGORY"].DbNullToNull()); // Needed for post test interface, just used for logical break-up
            testInfo.NamingConvention = Convert.ToString(row["NamingConvention"].DbNullToNull()); // Needed for post test interface, just used for logical break-up

            return testInfo;
        }
    }
}
