/*
 * Fetches every record of a named entity from a LIMS web service and returns it as a DataTable.
 * GetAllData loads an embedded XML request template and fills its placeholders with the configured
 * user and password, a new GUID and the entity name. GetDataTable sends that text through
 * ProcessCommand and keeps the first table of the parsed reply. UpdateFieldNames then renames
 * LOCATION_ID and rewrites STATUS codes in place before the table is returned. The service address
 * and credentials are read from Globals.Settings on every call.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace ALDANIX.PelnoTix
{
    static class DataAccess
    {
        public static DataTable GetAllData(string entityName)
        {
            var xml = InsertGlobalsIntoXml(GetResourceText("AllDataFromEntity.xml"), entityName);
            var dt = GetDataTable(xml);
            UpdateFieldNames(dt);
            return dt;
        }

        private static string InsertGlobalsIntoXml(string processXml, string entityName)
        {
            
            // Each Replace runs on the result of the step before it and fills every occurrence, so
            // if the user name held the text ?password? or ?entity?, a later step would replace
            // that too.
            var processRequest = processXml.Replace("?username?", Globals.Settings.LimsUser);
            // A new GUID on each call gives every request its own ?trans? value, even for two
            // calls that ask for the same entity.
            processRequest = processRequest.Replace("?trans?", System.Guid.NewGuid().ToString());
            processRequest = processRequest.Replace("?password?", Globals.Settings.LimsPass);
            processRequest = processRequest.Replace("?entity?", entityName);
            return processRequest;
        }

        /// <summary>
        /// Sends the request and deserializes the reply text. An exception from the service call
        /// reaches the caller as it is.
        /// </summary>
        public static Thermo.SM.LIMSML.Helper.Low.Limsml ProcessCommand(string requestXml)
        {
            string limsText;

            try
            {
                var limsService = new LIMSService.LIMSWebService
                {
                    Url = Globals.Settings.LimsServiceLocation
                };

                limsText = limsService.Process(requestXml);

            }
            catch (Exception err)
            {
                // A bare throw rethrows the service error with its original stack trace; err is
                // not used.
                throw;
            }

            var lxs = new XmlSerializer(typeof(Thermo.SM.LIMSML.Helper.High.Document));
            var sr = new StringReader(limsText);

            // If the reply text is malformed or does not match the expected shape, Deserialize
            // throws InvalidOperationException, and nothing here catches it.
            var limsResult = (Thermo.SM.LIMSML.Helper.High.Document)lxs.Deserialize(sr);
            return limsResult;
        }

        public static DataTable GetDataTable(string processXml)
        {
            var response = ProcessCommand(processXml);
            var ds = response.GetData(string.Empty);

            // Only the first table is kept, and a reply whose data set has no tables makes this
            // index throw.
            var dt = ds.Tables[0];
            return dt;

        }

        public static string GetResourceText(string textID)
        {
            try
            {
                Assembly asm = Assembly.GetCallingAssembly();
                string[] parts = asm.FullName.Split(',');

                string[] myresources = asm.GetManifestResourceNames();
                // The default name is the simple assembly name plus the ID. For example, the full
                // name "MyLib, Culture=neutral, PublicKeyToken=null" gives parts[0] "MyLib" and
                // the name "MyLib.AllDataFromEntity.xml".
                string strResource = string.Format("{0}.{1}", parts[0], textID);

                foreach (var resource in myresources)
                {
                    // The first resource name that contains a dot followed by the ID replaces the
                    // default, so a name like MyLib.Queries.AllDataFromEntity.xml is still found.
                    // When several names match, the earliest in the returned list wins.
                    if (!(resource.Contains("." + textID))) continue;
                    //then we found it
                    strResource = resource;
                    break;
                }

                // When no resource has this name the stream is null and the StreamReader
                // constructor throws, so the catch below handles that case as well.
                var thisStream = asm.GetManifestResourceStream(strResource);
                var thisResourceReader = new StreamReader(thisStream);

                var responseText = thisResourceReader.ReadToEnd();
                thisResourceReader.Close();
                thisResourceReader = null;

                return responseText;
            }
            catch (Exception err)
            {
                // Any failure is rethrown as a plain Exception whose message holds the resource ID
                // and the full text of the first error, which is not kept as InnerException.
                throw new Exception(string.Format("Error Occured in <{0}.GetSQLText>  - trying to locate the resource ({2})  :::{1}", "App.Service", err.ToString(), textID));

            }
        }

        /// <summary>
        /// Gives columns and status values meaningful names.
        /// </summary>
        /// <param name="dt"></param>
        private static void UpdateFieldNames(DataTable dt)
        {
            foreach (DataColumn dc in dt.Columns)
            {
                if (dc.ColumnName.ToUpper() == "LOCATION_ID") dc.ColumnName = "Worksite";
                if (dc.ColumnName.ToUpper() == "STATUS")
                {
                    // Every row's STATUS is rewritten in place, matching codes in any case: both a
                    // and c become Completed. Any other value, including one already translated,
                    // is left unchanged, so a second pass changes nothing.
                    foreach(DataRow dr in dt.Rows)
                    {
                        switch (dr["STATUS"].ToString().ToLower())
                        {
                            case "a":
                                dr["STATUS"] = "Completed";
                                break;
                            case "c":
                                dr["STATUS"] = "Completed";
                                break;
                            case "v":
                                dr["STATUS"] = "In Process";
                                break;
                            case "u":
                                dr["STATUS"] = "In Transit";
                                break;
                        }
                    }
                }
            }
        }

    }
}
