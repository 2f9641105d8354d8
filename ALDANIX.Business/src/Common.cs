/*
 * Static holder for process-wide state: a logger, core settings, a case-insensitive global
 * variable map and a maintenance flag backed by marker files in FileCache.AppPath. Batch-order
 * acceptance is derived from the maintenance flag plus two global variables. Also generates random
 * passwords and reads text resources embedded in the calling assembly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ALDANIX.Business.Interfaces;
using ALDANIX.Business.SupportClasses;
using ALDANIX.Business.Settings;
using System.Linq;

namespace ALDANIX.Business
{
    /// <summary>
    /// Common class will hold constants,helper methods for the application. 
    /// </summary>
    public static class Common
    {
        private static bool _maintenanceMode;

        /// <summary>
        /// True only when maintenance mode is off and both "TestOrderLoaded" and "PatientLoaded"
        /// exist with values Convert.ToBoolean reads as true. Example: a missing key gives null and
        /// returns false; the string "True" passes. A non-boolean string such as "yes" makes
        /// Convert.ToBoolean throw.
        /// </summary>
        public static bool CanAcceptBatachOrders
        {
            get
            {
                if (MaintenanceMode)    return false;

                GlobalVaribles.TryGetValue("TestOrderLoaded", out var testOrdersLoaded);
                if (string.IsNullOrEmpty(testOrdersLoaded?.ToString()))     return false;
                if (!Convert.ToBoolean(testOrdersLoaded))                   return false;

                GlobalVaribles.TryGetValue("PatientLoaded", out var patientLoaded);
                if (string.IsNullOrEmpty(patientLoaded?.ToString()))        return false;
                if (!Convert.ToBoolean(patientLoaded))                      return false;
               
                return true;
            }
        }
        
       
        /// <summary>
        /// The marker file forces true even if the field is false, so mode can be switched on from
        /// outside the process by creating the file.
        /// </summary>
        public static bool MaintenanceMode { 
            get
            {
                if (File.Exists(Path.Combine(FileCache.AppPath, "MaintenanceMode.On")))
                    return true;

                return _maintenanceMode;
            }
            // Turning the mode on writes the .On marker with a Started time; turning it off
            // deletes that marker and writes a separate .Off file with a Finished time, so the
            // getter stops reporting maintenance.
            set
            {
                var path =Path.Combine(FileCache.AppPath, "MaintenanceMode.On");
                _maintenanceMode = value;

                if (value)
                {
                    var data = new Dictionary<string, object>();
                    data.Add("Started", DateTime.Now.ToString());
                    FileCache.DumpToFile(path, data);
                }
                else
                {
                    File.Delete(path);
                    path = Path.Combine(FileCache.AppPath, "MaintenanceMode.Off");
                    var data = new Dictionary<string, object>();
                    data.Add("Finished", DateTime.Now.ToString());
                    FileCache.DumpToFile(path, data);
                }
            }
        }

        

        public static string GenerateRandomPassword()
        {
            return SupportClasses.PasswordGenerator.Generate();
        }
        /// <summary>
        /// Looks up text in the assembly that called this method. The default name is the
        /// assembly's simple name plus "." plus textID, replaced by the first manifest resource
        /// name containing "." plus textID. Example: textID "Welcome.html" in assembly
        /// "ALDANIX.Business" gives "ALDANIX.Business.Welcome.html" unless a resource such as
        /// "ALDANIX.Business.Templates.Welcome.html" is listed.
        /// </summary>
        public static string GetEmbeddedResourceText(string textID)
        {
            try
            {
                var readMe = Assembly.GetCallingAssembly();
                var resourceName = readMe.FullName.Split(',')[0];
                //let find the path
                var resourceNames = readMe.GetManifestResourceNames();
                var path = resourceName +"."  +textID; 
                foreach (var rn in resourceNames)
                {
                    if(!rn.Contains("."  + textID))
                        continue;
                    path = rn;
                    break;
                }
                // If no resource matches, the stream is null and the StreamReader constructor
                // throws, which the catch wraps.
                var stream = readMe.GetManifestResourceStream(path);
                var sr = new StreamReader(stream);
                var content = sr.ReadToEnd();
                sr.Close();
                return content;
            }
            catch (Exception ex)
            {
                // Every failure becomes a plain Exception naming textID and carrying the inner
                // exception text.
                throw new Exception($"Error Occured in <App.Service.GetEmbeddedResourceText>  - trying to locate the resource ({textID})  :::{ex.ToString()}");
            }
        }
        public static ILogger? Logger { get; set; }

        public static CoreSettings? Settings { get; set; }
        /// <summary>
        /// Keys compare case-insensitively, so "patientloaded" and "PatientLoaded" are the same
        /// entry.
        /// </summary>
        public static ConcurrentDictionary<string, object> GlobalVaribles { get; set; }= new ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);
    }
}
