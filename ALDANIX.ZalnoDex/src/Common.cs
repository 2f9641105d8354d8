/*
 * Helpers that pull LIMS data into the store reached through Core. A record is built by choosing
 * an entity translator by name and handing it a SyncIndex keyed under Globals.KeyName. For client
 * records and samples, the model is then saved with AddOrUpdateEntityItem. GetAllCustomerData runs
 * that save for a whole customer and brackets it with start and finish emails; the Notify methods
 * build every email the same way and swallow send errors. The Convert methods map LIMS status
 * letters to display words, and GetConnectedEntitiesToTable maps a LIMS table name to the entity
 * it feeds.
 */
using ALDANIX.Business.Entity;
using ALDANIX.Business.Entity.Environmental;
using ALDANIX.Business.Journals;
using ALDANIX.ZalnoDex.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using ALDANIX.Business.DataSynchronization;
using ALDANIX.Business.Request;
using ALDANIX.Business;

namespace ALDANIX.ZalnoDex
{
    static class Common
    {
        /// <summary>
        /// Read from Globals.Core on every access rather than cached, so all helpers here use
        /// whatever connection is current.
        /// </summary>
        public static ICoreConnection Core
        {
            get
            {
                return Globals.Core;
            }
        }

        public static bool SyncingCustomers { get; internal set; }

        #region ------------------------------ Methods

        /// <summary>
        /// Tries the existing record by LIMS key first; only when none is found does it build one
        /// through the translator, save it and convert the JObject the save returns to T. An empty
        /// key, an unknown entity name (null translator), a null model, a null save result and any
        /// exception all give default(T), so a null result covers both absent and failed.
        /// </summary>
        public static T GetOrAddClientRecord<T>(string entityname, string clientKey)
        {
            if (string.IsNullOrEmpty(clientKey))
            {
                return default(T);
            }
            try
            {
                T customerRecord = Core.GetEntityItemByLimsKey<T>(entityname, Globals.KeyName, clientKey);

                if (customerRecord != null)
                {
                    return customerRecord;
                }

                var entity = GetEntityTranslator(entityname);

                // The index names the entity and holds the client key under Globals.KeyName; it is
                // the translator's only input.
                var retv = new SyncIndex { ALDANIXEntityName = entityname };

                retv.SetKey(Globals.KeyName, clientKey);
                var customerJson = entity.GetALDANIXModel(retv);

                if (customerJson == null)
                {
                    return default(T);
                }

                JObject result = Core.AddOrUpdateEntityItem(entityname, customerJson);
                if (result == null)
                {
                    return default(T);
                }
                return result.ToObject<T>();
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Builds the job through the Job translator with no lookup in Core and no save to it; the
        /// result is null unless the model is a JobInfo.
        /// </summary>
        public static JobInfo AddOrUpdateJobInfo(string jobName)
        {
            var ent = (ALDANIX.ZalnoDex.Entities.Job)GetEntityTranslator("Job");
            var indexer = new ALDANIX.Business.Journals.SyncIndex() { ALDANIXEntityName = "Job" };
            indexer.SetKey(Globals.KeyName, jobName);
            object job = ent.GetALDANIXModel(indexer);
            if (job == null)
            {
                return null;
            }
            return job as JobInfo;
        }

        /// <summary>
        /// Returns the first Core job whose Name equals jobName. When there is none, it builds one
        /// through the translator exactly like AddOrUpdateJobInfo, again without saving it.
        /// </summary>
        public static JobInfo GetOrAddJobByName(string jobName)
        {
            var jobs = Core.GetEntityData<JobInfo>("Job", "Name", jobName);

            if (jobs != null && jobs.Any())
            {
                return jobs.First();
            }

            // The cast holds because GetEntityTranslator maps "Job" to a new Job.
            var ent = (ALDANIX.ZalnoDex.Entities.Job)GetEntityTranslator("Job");
            var indexer = new ALDANIX.Business.Journals.SyncIndex() { ALDANIXEntityName = "Job" };

            indexer.SetKey(Globals.KeyName, jobName);
            object job = ent.GetALDANIXModel(indexer);
            if (job == null)
            {
                return null;
            }
            return job as JobInfo;
        }

        /// <summary>
        /// Matching is case-insensitive through ToUpper, so "sampletestresult" works too. Every
        /// call returns a new instance, unknown names return null and a null name throws.
        /// </summary>
        public static IEntity GetEntityTranslator(string entityName)
        {
            switch (entityName.ToUpper())
            {
                case "SAMPLE":
                    return new ALDANIX.ZalnoDex.Entities.Sample();
                case "LOCATION":
                    return new ALDANIX.ZalnoDex.Entities.Location();
                case "FACILITY":
                    return new ALDANIX.ZalnoDex.Entities.Facility();
                case "JOB":
                    return new ALDANIX.ZalnoDex.Entities.Job();
                case "SAMPLETESTRESULT":
                    return new ALDANIX.ZalnoDex.Entities.SampleTestResult();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Brackets are removed before trimming and lower-casing, so "[Job_Header]" and "
        /// job_header " both give Job, while test, result and sample all feed Sample. The list
        /// holds at most one name and is empty, not null, for any other table.
        /// </summary>
        internal static List<string> GetConnectedEntitiesToTable(string tableName)
        {
            var retv = new List<string>();
            tableName = tableName.Replace("]", "").Replace("[", "");
            switch (tableName.Trim().ToLower())
            {
                case "sample":
                    retv.Add("Sample");
                    break;
                case "job_header":
                    retv.Add("Job");
                    break;
                case "test":
                    retv.Add("Sample");
                    break;
                case "result":
                    retv.Add("Sample");
                    break;
                case "customer":
                    retv.Add("Facility");
                    break;
                default:
                    break;
            }
            return retv;
        }

        /// <summary>
        /// Input is upper-cased for matching, so "a" gives Authorised; unknown codes come back
        /// unchanged in their original case, and null throws. The words UNRECEIVED and CANCELLED
        /// are accepted alongside the letters.
        /// </summary>
        public static string ConvertResultStatus(string value)
        {
            switch (value.ToUpper())
            {
                case "U":
                    return "Unentered";
                case "E":
                    return "Entered";
                case "M":
                    return "Modified";
                case "A":
                    return "Authorised";
                case "R":
                    return "Rejected";
                case "X":
                    return "Canceled";
                case "UNRECEIVED":
                    return "Unentered";
                case "CANCELLED":
                    return "Canceled";
                case "H":
                    return "On Hold";
                case "W":
                    return "Waiting for Prep";
                case "V":
                    return "Available";
                case "S":
                    return "Suspended";
                case "C":
                    return "Complete";
                case "I":
                    return "Inspection";
                default:
                    return value;
            }
        }

        /// <summary>
        /// Knows fewer codes than the other converters, so "U", "H" or "E" come back as given.
        /// </summary>
        public static string ConvertJobStatus(string value)
        {
            switch (value.ToUpper())
            {

                case "V":
                    return "Available";
                case "C":
                    return "Complete";
                case "X":
                    return "Canceled";
                case "S":
                    return "Suspended";
                case "R":
                    return "Rejected";
                case "A":
                    return "Authorised";
                case "CANCELLED":
                    return "Canceled";

                default:
                    return value;
            }
        }

        /// <summary>
        /// The same letter reads differently per converter: "U" is Unreceived here, Unentered for
        /// results and Unavailable for tests, so the converter must match the record type.
        /// </summary>
        public static string ConvertSampleStatus(string value)
        {
            switch (value.ToUpper())
            {

                case "H":
                    return "On Hold";
                case "U":
                    return "Unreceived";
                case "W":
                    return "Waiting for Prep";
                case "V":
                    return "Available";
                case "S":
                    return "Suspended";
                case "C":
                    return "Complete";
                case "I":
                    return "Inspection";
                case "R":
                    return "Rejected";
                case "X":
                    return "Canceled";
                case "A":
                    return "Authorised";
                case "E":
                    return "Entered";
                case "M":
                    return "Modified";
                case "CANCELLED":
                    return "Canceled";

                default:
                    return value;
            }
        }
        /// <summary>
        /// Only this converter maps "P" to In Progress; both "U" and "UNRECEIVED" give Unavailable.
        /// </summary>
        public static string ConvertTestStatus(string value)
        {
            switch (value.ToUpper())
            {

                case "U":
                    return "Unavailable";
                case "W":
                    return "Waiting for Prep";
                case "V":
                    return "Available";
                case "P":
                    return "In Progress";
                case "C":
                    return "Complete";
                case "I":
                    return "Inspection";
                case "A":
                    return "Authorised";
                case "R":
                    return "Rejected";
                case "S":
                    return "Suspended";
                case "X":
                    return "Canceled";

                case "E":
                    return "Entered";
                case "M":
                    return "Modified";

                case "UNRECEIVED":
                    return "Unavailable";
                case "CANCELLED":
                    return "Canceled";
                case "H":
                    return "On Hold";
                default:
                    return value;
            }
        }

        /// <summary>
        /// Each record the Sample translator yields for CUSTOMER_ID equal to customerId is saved as
        /// it arrives; a failed save only emails that record, and the loop goes on. The facility
        /// post and the emails follow in a fixed order. True is returned on every path that
        /// completes, while errors from the query, from the post or from a null customer reach the
        /// caller.
        /// </summary>
        public static bool GetAllCustomerData(string customerId, FacilityInfo customer)
        {

            var sampleEnt = GetEntityTranslator("Sample");

            // Sent before any record is read, so it goes out even for a customer with no samples.
            NotifyClientWeHaveStarted(customerId);

            sampleEnt.GetEachQueriedRecord("CUSTOMER_ID", customerId,
                (obj) =>
                {
                    try
                    {
                        Core.AddOrUpdateEntityItem("Sample", obj);
                    }
                    catch (Exception)
                    {
                        NotifyClient(obj, customerId);
                    }
                });

            // ToStamp is local time one day back: a run at 14:30 sends 14:30 of the previous day.
            var dummy = new Dictionary<string, object> { { "FacilityKey", customer.Key }, { "ToStamp", DateTime.Now.AddDays(-1) } };

            Core.RunCustomControllerPostMethod("Reporting", "FacilityReportsAsNeverNew", dummy);

            NotifyClientWeAreDone(customerId);

            return true;
        }

        /// <summary>
        /// Turns a JObject of fromsystem, tosystem and logtostring into the SyncOfflineEmail.txt
        /// template parameters and mails the configured support address. Every failure, including
        /// missing settings, is swallowed, so emailing never stops a sync.
        /// </summary>
        public static void NotifyClientWeAreDone(string customerName)
        {
            try
            {
                string toSystem = Globals.KeyName;
                string logToStr = string.Format("The data for customer: \"{0}\" has been synced to the Lab Web Portal!", customerName);
                JObject body = new JObject { { "fromsystem", "LimsConnect" }, { "tosystem", toSystem }, { "logtostring", logToStr } };
                var emailRequestData = new EmailSendRequest { Subject = string.Format("ALDANIX: SYNCHRONIZE Data Completed for: [{0}]", customerName), ToEmail = Globals.Settings.SupportEmailAddress, Template = "SyncOfflineEmail.txt", Parameters = body.ToObject<Dictionary<string, object>>() };
                Core.SendEmail(emailRequestData);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Built the same way as the finish email; the value passed in appears in both the subject
        /// and the body.
        /// </summary>
        public static void NotifyClientWeHaveStarted(string customerName)
        {
            try
            {
                string toSystem = Globals.KeyName;
                string logToStr = string.Format("The data for customer: \"{0}\" is now being synced to the Lab Web Portal!  You will be notified when this operation has been completed.", customerName);
                JObject body = new JObject { { "fromsystem", "LimsConnect" }, { "tosystem", toSystem }, { "logtostring", logToStr } };
                var emailRequestData = new EmailSendRequest { Subject = string.Format("ALDANIX: SYNCHRONIZE Data Started for: [{0}]", customerName), ToEmail = Globals.Settings.SupportEmailAddress, Template = "SyncOfflineEmail.txt", Parameters = body.ToObject<Dictionary<string, object>>() };
                Core.SendEmail(emailRequestData);
            }
            catch
            {

            }
        }


        /// <summary>
        /// Embeds the whole serialized record in the body, so large records give large emails;
        /// serialization and send failures are swallowed alike.
        /// </summary>
        public static void NotifyClient(object obj, string customerName)
        {
            try
            {
                string json = FileCache.SerializeJson(obj);
                string toSystem = Globals.KeyName;
                string logToStr = string.Format("There was a problem synchronizing this record for '{0}' to the Portal! \n\r \n\r {1} ", customerName, json);
                JObject body = new JObject { { "fromsystem", "LimsConnect" }, { "tosystem", toSystem }, { "logtostring", logToStr } };
                var emailRequestData = new EmailSendRequest { Subject = string.Format("ALDANIX: SYNCHRONIZE Issues for: [{0}]", customerName), ToEmail = Globals.Settings.SupportEmailAddress, Template = "SyncOfflineEmail.txt", Parameters = body.ToObject<Dictionary<string, object>>() };
                Core.SendEmail(emailRequestData);
            }
            catch
            {

            }
        }

        #endregion

        #region -------------------------------------------------- Timings

        /// <summary>
        /// Finished is nullable, so it stays null until a finish time is set.
        /// </summary>
        public class Timeings
        {
            public DateTime Started { get; set; }
            public DateTime? Finished { get; set; }
        }


        #endregion
    }
}
