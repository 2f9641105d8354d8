using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using ALDANIX.Business;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Settings;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Enums;
using ALDANIX.ZalnoDex.LIMSService;
using ALDANIX.Business.DataRequest;

namespace ALDANIX.ZalnoDex.Entities
{
    public class Facility : IEntity
    {
        /// <summary>
        /// Retrieves the shared settings instance.
        /// </summary>
        private AppSettings Settings { get { return Globals.Settings; } }

        /// <summary>
        /// Retrieves the shared Core instance. (Connection between Cache on ALDANIX Server and Cache/data on Local Machine)
        /// </summary>
        private ICoreConnection Core { get { return Globals.Core; } }

        /// <summary>
        /// Retirves Settings specific to Data Sync, and has references to JournalTypes.
        /// </summary>
        private SyncSettings SyncSettings { get { return Globals.SyncSettings; } }

        /// <summary>
        /// Holds all Sample Manager Database likely to be updated for easy reference, or change in case of entity/column names changes.
        /// </summary>
        private string SMEntityName { get { return "CUSTOMER"; } }

        private string syncingClientKey = string.Empty;


        /// <summary>
        /// Not Supported. New Customers logged into ALDANIX are not supported to be written to Sample Manager.
        /// </summary>
        /// <param name="journal"></param>
        /// <returns></returns>
        public MessageResponse AddNewItem(string itemJson)
        {
            return new MessageResponse { Result = true };
        }

        /// <summary>
        /// Determines if customer is flagged to be added to system or is currently being added to system before trying to update records.
        /// </summary>
        /// <param name="clientKey"></param>
        /// <param name="itemJson"></param>
        /// <returns></returns>
        public MessageResponse UpdateItem(string clientKey, string itemJson)
        {
            // Only a record that deserializes, is marked New and is not yet synchronized starts a
            // background sync. Every path returns Result = true, including null input.
            var model = JSON.Deserialize<FacilityInfo>(itemJson);

            if (model == null) return new MessageResponse { Result = true };
            if (model.InternalStatus != PortalStatus.New) return new MessageResponse { Result = true }; //Do Not Contine With Adding/Updating!
            if (model.DataSynchronized) return new MessageResponse { Result = true };

            var sample = (Sample)Common.GetEntityTranslator(nameof(Sample));
            // The sync runs on the thread pool and is not awaited, so the caller gets success
            // before it ends, and an exception in it never reaches this response.
            System.Threading.Tasks.Task.Run(() => { sample.SyncActiveFacilities(); });
            return new MessageResponse { Result = true };
        }

        /// <summary>
        /// Grabs data from the File Cache, and updates the Business object if data is present to process. Writes data to Sample Manager database.
        /// </summary>
        /// <param name="clientKey"></param>
        /// <param name="customer"></param>
        public void GetAllCustomerDataAsync(string clientKey, FacilityInfo customer)
        {
            // The customer is marked as synchronized and written back to Core only after
            // GetAllCustomerData returns, and the syncing key is cleared at the same point. If
            // that call throws, none of these three steps runs.
            Common.GetAllCustomerData(clientKey, customer);

            customer.DataSynchronized = true;
            syncingClientKey = string.Empty;

            Core.AddOrUpdateEntityItem("Facility", customer);
        }

        /// <summary>
        /// Returns a converted Model from a data sync journal. Converts from Sample Manager Data to Legacy Web Portal Data if exists. If not exists, Null will be returned.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>Business Entity (Currently JSON String)</returns>
        public Object GetALDANIXModel(SyncIndex journal)
        {
            // The journal key is matched against the trimmed IDENTITY column. Only the first
            // matching row is converted, and null is returned when no row matches.
            var key = journal.GetKey(Globals.KeyName);

            var data = GetRecords("IDENTITY", key);
            if (data.Rows.Count > 0)
            {
                return ConvertToALDANIX(data.Rows[0]);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns Each Record from Sample Manager database.
        /// </summary>
        /// <param name="processRecord"></param>
        public void GetEachRecord(Action<Object> processRecord)
        {
            var ignoredIdentifiers = new List<string>();
            ignoredIdentifiers.Add("CANNONS_SHINE");             //VERY Large Transfer Orders, Not Portal Related
            ignoredIdentifiers.Add("COAST_RESR_CORP");           //VERY Large Transfer Orders, Not Portal Related
            ignoredIdentifiers.Add("H2DISTRO_A11");              //VERY Large Transfer Orders, Not Portal Related
            ignoredIdentifiers.Add("H2DISTRO_C11");              //VERY Large Transfer Orders, Not Portal Related
            ignoredIdentifiers.Add("INTEGRAL_RD_COMP");          //VERY Large Transfer Orders, Not Portal Related

            var log = new Logger(string.Format("{0}.{1}-{2}", "Facility", "GetEachRecord", Guid.NewGuid().ToString()), true);

            var pageNumber = 1;
            var pageSize = 200;
            var customerName = string.Empty;

            var query = string.Format("Select * From {0} With (NoLock)",
                                        SMEntityName);

            while (true)
            {
                var data = DataAccess.GetPageDataTable(query, null, pageNumber, pageSize, "COMPANY_NAME");
                foreach (DataRow row in data.Rows)
                {
                    // A failure on one row is logged and skipped, so the rest of the page and the
                    // later pages still run.
                    try
                    {
                        // customerName is set before the conversion so that the error log can name
                        // the customer whose row failed. If this line throws, the name from the
                        // previous row is logged.
                        customerName = row["COMPANY_NAME"].DbNullToNull()?.ToString();

                        string identity = row["IDENTITY"].DbNullToNull()?.ToString();
                        var bizEntity = ConvertToALDANIX(row);
                        // The listed identifiers are still converted and processed, but they are
                        // marked New rather than Active, so the sync records of their orders
                        // (CustomerIsActive) and the Active-only sample syncs leave them out.
                        if (ignoredIdentifiers.Contains(identity))
                        {
                            bizEntity.InternalStatus = PortalStatus.New;
                        }

                        if (bizEntity != null)
                        {
                            processRecord(bizEntity);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.LogError(string.Format("ERROR With {0} ----- {1}", customerName, ex.ToString()));
                    }
                }

                // The loop stops once a page returns fewer than 199 rows; a page of 199 or 200
                // rows fetches another page, and an empty page ends the loop.
                if (data.Rows.Count < 199) break;

                // From the second page on, pageNumber and pageSize are changed together, so the
                // first page is 1 with size 200 and the next is 201 with size 400. How these
                // values pick rows depends on GetPageDataTable.
                pageNumber = pageSize + 1;
                pageSize += 200;
            }
        }

        /// <summary>
        /// Returns each records by the Key and Value specified from Sample Manager Database
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="value"></param>
        /// <param name="processRecord"></param>
        public void GetEachQueriedRecord(string fieldName, string value, Action<object> processRecord)
        {
            var log = new Logger(string.Format("{0}.{1}-{2}", "Facility", "GetEachRecord", Guid.NewGuid().ToString()), true);

            var pageNumber = 1;
            var pageSize = 200;
            var customerName = string.Empty;

            // The value has its quotes doubled, but fieldName goes into the query as it is given.
            var query = string.Format("Select * From {0} WITH (NOLOCK) Where {1} = '{2}'",
                                        SMEntityName, fieldName, value?.Replace("'", "''"));

            while (true)
            {
                var data = DataAccess.GetPageDataTable(query, null, pageNumber, pageSize, "COMPANY_NAME");
                foreach (DataRow row in data.Rows)
                {
                    try
                    {
                        customerName = row["COMPANY_NAME"].DbNullToNull()?.ToString();

                        var bizEntity = ConvertToALDANIX(row);

                        if (bizEntity != null)
                        {
                            processRecord(bizEntity);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.LogError(string.Format("ERROR With {0} ----- {1}", customerName, ex.ToString()));
                    }
                }

                if (data.Rows.Count < 199) break;

                pageNumber = pageSize + 1;
                pageSize += 200;
            }
        }

        /// <summary>
        /// Returns Records from Sample Manager database by Key and Value
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public DataTable GetRecords(string fieldName, string value)
        {
            // The field name is bracketed with ] doubled, and the value is quoted with ' doubled.
            // Both sides are trimmed in the comparison, so a key with padding still matches.
            return DataAccess.GetDataTable(string.Format("Select * From {0} with (NOLOCK) Where  RTRIM(LTRIM([{1}])) = '{2}'",
                                            SMEntityName, fieldName?.Replace("]", "]]"), value?.Replace("'", "''")));
        }

        /// <summary>
        /// Not Implemented. New Customers are not supported to be added in Sample Manager database
        /// </summary>
        /// <param name="journal"></param>
        /// <returns></returns>
        private Dictionary<string, object> ConvertToSampleManager(FacilityInfo item)
        {
            var result = new Dictionary<string, object>();

            return result;
        }

        /// <summary>
        /// Returns ALDANIX Business Logic Object from Sample Manager Data Row Provided.
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private FacilityInfo ConvertToALDANIX(DataRow row)
        {
            var result = new FacilityInfo();
            result.InternalStatus = PortalStatus.Active;
            result.Status = "Active";
            result.Stamp = DateTime.Now;
            result.InternalType = FacilityType.Full;

            var customerKey = Convert.ToString(row["IDENTITY"].DbNullToNull());

            //Add On The Top of Empty Object if Key is Found in LocalCache. 
            var cacheObj = Core.GetEntityItemByLimsKey("Facility", Globals.KeyName, customerKey);
            if (cacheObj != null)
            {
                result = cacheObj.ToObject<FacilityInfo>();
            }

            // The key is upserted after the cache merge so that the cached object always carries
            // the current IDENTITY value.
            result.UpsertKey(Globals.KeyName, customerKey);
            result.LimsId = Convert.ToString(row["IDENTITY"].DbNullToNull());
            result.Address = Convert.ToString(row["ADDRESS1"].DbNullToNull());
            // ADDRESS2 through ADDRESS6 map to City, State, ZipCode and Country. ADDRESS5 is not
            // read.
            result.City = Convert.ToString(row["ADDRESS2"].DbNullToNull());
            result.State = Convert.ToString(row["ADDRESS3"].DbNullToNull());
            result.ZipCode = Convert.ToString(row["ADDRESS4"].DbNullToNull());
            result.Country = Convert.ToString(row["ADDRESS6"].DbNullToNull());
            result.Category = Convert.ToString(row["BELRIVIK_DIVISION"].DbNullToNull());
            result.Name = Convert.ToString(row["COMPANY_NAME"].DbNullToNull());
            result.DefaultContactLastName = Convert.ToString(row["CONTACT"].DbNullToNull());
            result.Department = Convert.ToString(row["SALESPERSON_ID"].DbNullToNull());
            result.ParentOrganization = Convert.ToString(row["PARENT_CUSTOMER_NAME"].DbNullToNull());
            result.PhoneMain = Convert.ToString(row["PHONE_NUM"].DbNullToNull());
            result.Printer = Convert.ToString(row["REPORT_NAME"].DbNullToNull());

            return result;
        }

        /// <summary>
        /// Service to ensure Facility Contacts Match the Information Currently Found in the Customer Contact Tables
        /// </summary>
        internal void SetFacilityContacts()
        {
            var log = new Logger("SetFacilityContacts", true);

            // Facilities are read from Core 50 at a time. The loop stops when a page holds fewer
            // than 50, so an exact multiple of 50 costs one extra empty request.
            var pageSize = 50;
            var pageNumber = 1;

            var filter = new DataRequestFilter();
            filter.NumberPerPage = pageSize;
            filter.DataRequestKey = "AllFacilities";

            List<Object> facilities = null;

            do
            {
                filter.PageNumber = pageNumber;
                facilities = Core.GetEntityData(filter).Data;

                foreach (var facility in facilities)
                {
                    var activeFacility = ((JObject)facility).ToObject<FacilityInfo>();
                    string customerKey = activeFacility.GetKey(Globals.KeyName);
                    var facilityContact = DataAccess.GetDataTable(string.Format("Select * From CUSTOMER_CONTACTS cc Where cc.CUSTOMER_ID =  '{0}' and Login_Flag ='T'", customerKey?.Replace("'", "''")));
                    // When a facility has no contact with Login_Flag 'T', it is neither changed
                    // nor written back.
                    if (facilityContact.Rows.Count >= 1)
                    {
                        // With several flagged contacts, each row overwrites the same fields, so
                        // the values from the last row are kept.
                        foreach (DataRow row in facilityContact.Rows)
                        {
                            activeFacility.Address = Convert.ToString(row["Address1"].DbNullToNull()).Trim();
                            activeFacility.Address2 = Convert.ToString(row["Address2"].DbNullToNull()).Trim();
                            activeFacility.City = Convert.ToString(row["City"].DbNullToNull()).Trim();
                            activeFacility.State = Convert.ToString(row["State"].DbNullToNull()).Trim();
                            activeFacility.ZipCode = Convert.ToString(row["Postal_Code"].DbNullToNull()).Trim();
                            activeFacility.PhoneMain = Convert.ToString(row["OFFICE_PHONE"].DbNullToNull()).Trim();
                            activeFacility.PhoneFax = Convert.ToString(row["FAX"].DbNullToNull()).Trim();
                            activeFacility.Email = Convert.ToString(row["EMAIL"].DbNullToNull()).Trim();
                            activeFacility.Country = Convert.ToString(row["COUNTRY"].DbNullToNull()).Trim();
                            string customerContact = Convert.ToString(row["Contact_Name"].DbNullToNull()).Trim();
                            if (!string.IsNullOrEmpty(customerContact))
                            {
                                // The first word becomes the first name and the rest of the string
                                // becomes the last name. For example, "Ann Marie Lee" gives first
                                // name "Ann" and last name "Marie Lee". A single word leaves the
                                // last name as it was.
                                var contact = customerContact.Split(' ');
                                activeFacility.DefaultContactFirstName = contact[0];
                                if (contact.Length > 1)
                                {
                                    activeFacility.DefaultContactLastName = customerContact.Substring(activeFacility.DefaultContactFirstName.Length + 1);
                                }
                            }
                            activeFacility.Title = Convert.ToString(row["Title"].DbNullToNull()).Trim();
                        }
                        // The facility is saved once per facility, after all its contact rows have
                        // been applied.
                        log.LogEvent(string.Format("Modified {0} for default contact {1}", activeFacility.Name, activeFacility.DefaultContact));
                        Core.AddOrUpdateEntityItem("Facility", activeFacility);
                    }
                }

                pageNumber++;

            } while (facilities.Count() >= pageSize);

            log.LogEvent("Completed!");
        }
    }
}
