/*
 * Reads Report records from Sample Manager and hands each converted row to a caller's callback,
 * either page by page through a FIND request or all at once through a SEARCH request. Add and
 * update calls report success without sending anything, and GetALDANIXModel and GetEachRecord
 * return no data. The paging loop builds one request document and changes only its PAGE parameter
 * between calls.
 */
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Settings;
using System;
using System.Collections.Generic;
using System.Data;
using Thermo.SM.LIMSML.Helper;

namespace ALDANIX.ZalnoDex.Entities
{

    public class Reporting : IEntity
    {
        /// <summary>
        /// Each access reads Globals again, so later changes to the global values are seen here.
        /// </summary>
        private AppSettings Settings { get { return Globals.Settings; } }
        private ICoreConnection Core { get { return Globals.Core; } }
        private SyncSettings SyncSettings { get { return Globals.SyncSettings; } }

        /// <summary>
        /// Entity name used by both the FIND and SEARCH requests.
        /// </summary>
        private string SMEntityName { get { return "Report"; } }

        // Can't add new items from this program
        public MessageResponse AddNewItem(string itemJson)
        {
            // Result true tells the caller the add succeeded even though nothing is written.
            return new MessageResponse() { Result = true };
        }

        // Can't update items from this program
        public MessageResponse UpdateItem(string origRec, string itemJson)
        {
            return new MessageResponse() { Result = true };
        }

        public object GetALDANIXModel(string clientKey)
        {
            return null;
        }

        public void GetEachRecord(Action<object> processRecord)
        { }

        public void GetEachQueriedRecord(string fieldName, string value, Action<object> processRecord)
        {
            var doc = DataAccess.GetDocument();
            doc.SetResponseType(Low.ResponseType.DataXml);

            var nav = doc.AddEntity(SMEntityName);
            var act = nav.AddAction("FIND");

            var page = 1;
            act.AddParameter("FILTER_1_PROPERTY", fieldName);
            act.AddParameter("FILTER_1_OPERATOR", "=");
            act.AddParameter("FILTER_1_VALUE", value);
            // Paging starts at 1, and the page size of 100 must match the constant in the stop
            // test below.
            act.AddParameter("PAGE", page.ToString());
            act.AddParameter("PAGESIZE", "100");

            act.AddParameter("SCHEMA", "True");


            while (true)
            {
                // The same document is resent on each pass, with only PAGE changed.
                var dt = DataAccess.GetDataTable(doc.Xml);

                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // A row that throws, either in conversion or inside processRecord, is
                        // skipped and the loop goes on with the next row.
                        try
                        {
                            // 1. Convert the record from the Sample Manager format to the ALDANIX format
                            var item = ConvertToALDANIX(row);

                            // 2. Write the item to the collection for JSON creation 
                            if (item != null)
                                processRecord(item);
                        }
                        catch (Exception ex) // Skip the row if there was an error
                        { }
                    }
                }

                // A null table or a page with fewer than 100 rows is taken as the last one. For
                // example, 250 matches give pages of 100, 100 and 50, so three requests are made.
                // With exactly 200 matches, a third request is still sent and ends the loop.
                if (dt == null || dt.Rows.Count < 100) break;
                page++;
                act.Parameters["PAGE"].Value = page.ToString();
            }
        }

        // This code gets the matching records using the standard Sample Manager SEARCH method
        public DataTable GetRecords(string fieldName, string value)
        {
            var doc = DataAccess.GetDocument();
            doc.SetResponseType(Low.ResponseType.DataXml);

            var nav = doc.AddEntity(SMEntityName);
            // SEARCH is sent once with no PAGE or PAGESIZE parameters, and whatever GetDataTable
            // yields, including null, is returned as it is.
            var act = nav.AddAction("SEARCH");
            act.AddParameter("BROWSE_ONLY", "False");
            act.AddParameter("FILTER_1_PROPERTY", fieldName);
            act.AddParameter("FILTER_1_OPERATOR", "=");
            act.AddParameter("FILTER_1_VALUE", value);

            var dt = DataAccess.GetDataTable(doc.Xml);
            return dt;
        }

        private Dictionary<string, object> ConvertToSampleManager(ReportInfo item)
        {
            var result = new Dictionary<string, object>();
            return result;
        }

        private ReportInfo ConvertToALDANIX(DataRow row)
        {
            // Builds a new ReportInfo without reading the row, so every row reaches processRecord
            // as a non-null item.
            var item = new ReportInfo();
            return item;
        }
    }
}
