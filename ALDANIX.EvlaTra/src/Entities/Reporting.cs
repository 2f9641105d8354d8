namespace ALDANIX.EvlaTra.Entities
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Collections.Generic;
    using Business.Entity;
    using Business.DataSynchronization;
    using Business.Responses;
    using Business.Settings;

    /// <summary>
    /// Builds final PDF report entities from lims attachments on request; bulk reads are not
    /// supported here.
    /// </summary>
    public class Reporting : IEntity
    {
        private AppSettings Settings => Globals.Settings;

        private ICoreConnection Core => Globals.Core;

        private SyncSettings SyncSettings => Globals.SyncSettings;

        /// <inheritdoc />
        public MessageResponse AddNewItem(string itemJson)
        {
            return new MessageResponse { Result = true };
        }

        /// <inheritdoc />
        public MessageResponse UpdateItem(string origRec, string itemJson)
        {
            return new MessageResponse { Result = true };
        }

        /// <inheritdoc />
        public object GetALDANIXModel(string origrec)
        {
            long origrecId;
            if (!long.TryParse(origrec, out origrecId))
                return null;

            // The requested ORIGREC is a RES_ATTACHMENTS row; its STARDOC_ID selects the matching
            // report rows.
            DataTable dataTable = DataAccess.GetDataTable(
                $"Select STARDOC_ID, ORIGREC From RES_ATTACHMENTS Where ORIGREC = {origrecId}");

            if (dataTable.Rows.Count < 1)
                return null;

            object starDocId = dataTable.Rows[0][0];
            // STARDOC_ID is embedded as a quoted string, so single quotes are doubled to keep it a
            // single literal.
            string safeStarDocId = Convert.ToString(starDocId).Replace("'", "''");
            dataTable = DataAccess.GetDataTable(
                $"SELECT * from ALL_REPORTS Where STARDOC_ID = '{safeStarDocId}' ORDER BY ATTDATE DESC"); // Only changes are final reports

            // With ATTDATE DESC, the first row converted is the latest attachment for that
            // document.
            foreach (DataRow dataRow in dataTable.Rows)
                return ConvertToALDANIX(dataRow);

            return null;
        }

        /// <summary>
        /// Method for backwards compatible only, in this integration we use the Event Driven 
        /// Architecture of the LIMS to send reports when ready!
        /// </summary>
        /// <param name="processRecord"></param>
        public void GetEachRecord(Action<object> processRecord)
        {
            // Not supported for Reporting in ALDANIX Connect
        }

        /// <summary>
        /// Converts traspective Lims model to ALDANIX format
        /// </summary>
        /// <param name="row">The row to convert</param>
        /// <returns>Data model object</returns>
        private ReportInfo ConvertToALDANIX(DataRow row)
        {
            string rOrigRec = row["ORIGREC"].ToString();
            string rOrderFillerNumber = row["ORDERFILLERNUMBER"].ToString();
            string rStarDocId = row["STARDOC_ID"].ToString();
            DateTime rAttDate = Convert.ToDateTime(row["ATTDATE"]);
            string rReportOutcome = Convert.ToString(row["OUTCOME"]);

            // The report PDF comes back as base64 text; empty means no report yet and nothing is
            // returned.
            object rFile = DataAccess.LimsRead("iConnectV8.LWPV8_GetPatientReport", new [] { rOrigRec, "REPORTUSER" });
            if (string.IsNullOrEmpty(Convert.ToString(rFile)))
                return null;
            // Invalid base64 throws FormatException rather than returning null.
            byte[] reportPdfFile = Convert.FromBase64String(rFile.ToString());
            string externalKey = string.Empty;

            // We need to link this report to a test order entity
            List<TestOrderInfo> testOrderList = Core.GetEntityData<TestOrderInfo>("TestOrder", "SpecimenId", rOrderFillerNumber);
            TestOrderInfo testOrder = null;
            if (testOrderList != null && testOrderList.Count > 0)
                testOrder = testOrderList[0];
            if (testOrder != null)
                externalKey = testOrder.Key;

            ReportInfo reportModel = new ReportInfo();
            reportModel.UpsertKey(Globals.KeyName, rOrigRec);
            reportModel.AttachedToEntity = "TestOrder";
            reportModel.AttachedToKey = externalKey;
            reportModel.AttachedToLimsKey = rOrigRec;
            reportModel.DateReceived = rAttDate;
            reportModel.TypeOfReport = "Final";
            reportModel.Stamp = rAttDate;
            // Slashes and asterisks are replaced so the name can serve as a file name, e.g.
            // "A1/2*3" gives "A1_2_3-Final".
            reportModel.Name = $"{rOrderFillerNumber}-{reportModel.TypeOfReport}".Replace("/","_").Replace("*","_");
            reportModel.FileType = "application/pdf";
            reportModel.ExternalKey = rOrderFillerNumber; // Its no longer a duplicate check just used as ack insert external order number
            reportModel.AttachmentFileBytes = reportPdfFile;
            reportModel.Outcome = rReportOutcome;

            return reportModel;
        }
    }
}
