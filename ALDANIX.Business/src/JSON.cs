/*
 * JSON helpers built on Newtonsoft.Json: one settings profile (camelCase names, indented output,
 * ISO dates in UTC, reference loops ignored) drives Serialize and Deserialize. Dictionary and
 * clone conversions are done by round-tripping through JSON text or JObject. File helpers resolve
 * paths without a backslash against the assembly's directory, create folders as needed and lock
 * writes per path. SetupDefaultJsonSettings makes the same profile the JsonConvert default.
 */
using ALDANIX.Business.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace ALDANIX.Business
{
    public static class JSON
    {
        public static string CurrentAppPath
        {
            get {
                var appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
                if (appPath.StartsWith(@"file:\", StringComparison.OrdinalIgnoreCase))
                    appPath = appPath.Substring(6);
                // Under Mono the prefix is "file:" followed by the absolute path.
                else if (appPath.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                    appPath = appPath.Substring(5);
                return appPath;
            }
        }
        /// <summary>
        /// A new en-US culture is built on every read, as with FormatProvider.
        /// </summary>
        public static CultureInfo Culture { get {  return new CultureInfo("en-US");} } 
        /// <summary>
        /// Text not starting with "{" (arrays, or objects with leading whitespace) goes straight to
        /// JsonConvert. Object text is read into a dictionary and re-emitted through Serializer,
        /// whose camel-case resolver renames keys, e.g. {"UserName":1} becomes {"userName":1},
        /// before converting to T. A null dataString throws at StartsWith.
        /// </summary>
        public static T DeserializeToCamelCase<T>(string dataString)
        {
            if (!dataString.StartsWith("{"))
                return JsonConvert.DeserializeObject<T>(dataString, SerializerSettings);
            return JObject.FromObject(JObject.Parse(dataString).ToObject<Dictionary<string, object>>(), Serializer).ToObject<T>();
        }
        /// <summary>
        /// Round-trips through JSON text, so names come back camelCased and nested objects come
        /// back as JObject or JArray values rather than typed records.
        /// </summary>
        public static List<Dictionary<string,object>> ToListDictionary<T>(List<T> items) where T : EntityRecord
        {
            return Deserialize<List<Dictionary<string,object>>>(Serialize(items));
        }

        public static Dictionary<string,object> ToDictionary(object item)
        {
            return Deserialize<Dictionary<string,object>>(Serialize(item));
        }


        public static void DeleteFile(string filePath)
        {
            File.Delete(filePath ?? String.Empty);
        }

        /// <summary>
        /// One lock object per path string, compared case-insensitively; different spellings of the
        /// same file get different locks.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> _locks = new ConcurrentDictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Only paths containing a backslash count as full paths; e.g. "cache/data.json" is
        /// combined with CurrentAppPath.
        /// </summary>
        public static void DumpToFile(string filePath, object storeObject)
        {
            //this is not a full physical path
            if (!filePath.Contains("\\"))
                filePath = Path.Combine(CurrentAppPath, filePath);

            var root = Path.GetDirectoryName(filePath);
            if(!Directory.Exists(root))
                Directory.CreateDirectory(root);

            // Serialization happens before taking the lock, so the lock covers only the file write
            // and writers to the same path within this process do not interleave.
            var saveString = Serialize(storeObject);
            var fileLock = _locks.GetOrAdd(filePath, _ => new object());

            lock (fileLock)
            {
                File.WriteAllText(filePath ?? String.Empty, saveString);
            }
        }

        /// <summary>
        /// Uses the same backslash rule as DumpToFile; a missing file yields default(T), which is
        /// null for reference types.
        /// </summary>
        public static T LoadFromFile<T>(string filePath)
        {
            //this is not a full physical path
            if (!filePath.Contains(@"\"))
                filePath = Path.Combine(CurrentAppPath, filePath);

            var cachePath = filePath;

            if (!File.Exists(cachePath))
                return default(T);

            return Deserialize<T>(File.ReadAllText(cachePath));

        }
        

        public static IFormatProvider FormatProvider
        {
            get { return new CultureInfo("en-US"); }
        }

        #region Serizlizer / Deserialize
        

        /// <summary>
        /// A new serializer on each read. It omits reference-loop handling, unlike
        /// SerializerSettings, so cyclic object graphs are not skipped here.
        /// </summary>
        public static JsonSerializer Serializer
        {
            get
            {
                /*  {ReferenceLoopHandling.Ignore} => removed as it will change the member name eg "IdValueStringS"
                 * */
                return new JsonSerializer
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Formatting = Formatting.Indented,
                    DateFormatHandling = DateFormatHandling.IsoDateFormat,
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                };
            }
        }

        /// <summary>
        /// A fresh settings object per read, so callers can change it without affecting others;
        /// Serialize and Deserialize both use it.
        /// </summary>
        public static JsonSerializerSettings SerializerSettings
        {
            get {
                return new JsonSerializerSettings
                {  
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Formatting = Formatting.Indented,
                    DateFormatHandling = DateFormatHandling.IsoDateFormat,
                    DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                };
            }
        }


        /// <summary>
        /// Logs the failing member's error when a logger is set, then marks it handled so Json.NET
        /// continues instead of throwing.
        /// </summary>
        static void HandleDeserializationError(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs errorArgs)
        {
            var msg = $"Error with JSON serialzation!" + "\n" +
                      $"Error: {errorArgs.ErrorContext.Error.Message}" + "\n" +
                      $"PropertyMember: {errorArgs.ErrorContext.Member}";
            if (Common.Logger != null)
                Common.Logger.LogError(msg);

            errorArgs.ErrorContext.Handled = true;
        }

        /// <summary>
        /// After this call, JsonConvert calls that pass no settings, such as DeserializeJson, use
        /// the camelCase profile.
        /// </summary>
        public static void SetupDefaultJsonSettings()
        {
            JsonConvert.DefaultSettings = () => SerializerSettings;
        }

        /// <summary> Clone a member not by reference but by value </summary>
        /// <typeparam name="TCloneObjectType">Type of the clone object type.</typeparam>
        /// <param name="cloneObject">The clone object.</param>
        /// <returns></returns>
        public static TCloneObjectType CloneAs<TCloneObjectType>(object cloneObject)
        {
            // A string is treated as JSON text: a leading "[" is parsed as an array, anything else
            // as an object.
            if (cloneObject.GetType() == typeof(string))
            {
                if (cloneObject.ToString().StartsWith("["))
                    return JArray.Parse(cloneObject.ToString()).ToObject<TCloneObjectType>();
                return JObject.Parse(cloneObject.ToString()).ToObject<TCloneObjectType>();
            }

            // Other values round-trip through JObject.FromObject, so they must serialize to a JSON
            // object; a list or primitive throws here, and a null input fails at GetType.
            return JObject.FromObject(cloneObject).ToObject<TCloneObjectType>();
        }

        public static T Deserialize<T>(string json)
        {
            // JObject targets take the camel-case path so their keys are renamed like other
            // serialized output.
            if(typeof(T) == typeof(JObject))
                return DeserializeToCamelCase<T>(json);
            
            return JsonConvert.DeserializeObject<T>(@json, SerializerSettings);
        }

        /// <summary>
        /// Any error clears success and is swallowed, so result may be partial or default.
        /// MissingMemberHandling.Error makes a JSON property with no matching member count as
        /// failure, e.g. {"extra":1} into a type without Extra returns false.
        /// </summary>
        public static bool TryParseJson<T>(this string @this, out T result)
        {
            bool success = true;
            var settings = new JsonSerializerSettings
            {
                Error = (sender, args) => { success = false; args.ErrorContext.Handled = true; },
                MissingMemberHandling =  MissingMemberHandling.Error
            };
            result = JsonConvert.DeserializeObject<T>(@this, settings);
            return success;
        }

        /// <summary>
        /// With no target type the result is a JObject, JArray or primitive value.
        /// </summary>
        public static object DeserializeJson(string jsonText)
        {
            return JsonConvert.DeserializeObject(jsonText);
        }

        public static string Serialize(object objToSerialize)
        {
            return JsonConvert.SerializeObject(objToSerialize, SerializerSettings);
        }




        #endregion
    }
}
