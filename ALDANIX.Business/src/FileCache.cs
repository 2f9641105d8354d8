/*
 * Saves objects as indented JSON files and reads them back into typed objects, plus string-level
 * JSON helpers. File paths without a colon are resolved against the assembly's directory from
 * AppPath, so relative names share one cache folder. LoadFromFile hands file text to Deserialize,
 * which picks a parse route by target type and the text's first character.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Reflection;

namespace ALDANIX.Business
{
    /// <summary> 
    /// 操作文件缓存的帮助类
    /// </summary>
    public static class FileCache
    {
        /// <summary> 
        /// 缓存的File文件目录  
        /// </summary> 
        public static string AppPath
        {
            get
            {
                // CodeBase is a URI, so the directory still carries a "file:" prefix that must be
                // stripped; e.g. "file:\C:\app" becomes "C:\app".
                string appPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
                if (appPath.StartsWith("file:\\")) appPath = appPath.Substring(6);
                // Under Mono the prefix is "file:" followed by the absolute path.
                else if (appPath.StartsWith("file:")) appPath = appPath.Substring(5);
                return appPath;
            }
        }

        /// <summary> 
        /// 将对象obj序列化为json后转储到path的文件中  
        /// </summary> 
        public static void DumpToFile(string filePath, object obj)
        {
            // A colon is taken to mean a drive-qualified path; e.g. "cache\a.json" becomes
            // AppPath\cache\a.json.
            if (!filePath.Contains(":")) filePath = Path.Combine(AppPath, filePath); // 保证文件路径合法性，处理相对路径  
            string dir = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            // CreateText overwrites any existing file; this serializer uses default date settings,
            // unlike Serialize.
            using (var file = File.CreateText(filePath))
            {
                JsonSerializer serializer = new JsonSerializer { Formatting = Formatting.Indented };
                serializer.Serialize(file, obj);
            }
        }

        /// <summary> 
        /// 读取path的文件的文本，并反序列化为指定类型的对象  
        /// </summary> 
        public static T LoadFromFile<T>(string filePath)
        {
            if (!filePath.Contains(":")) filePath = Path.Combine(AppPath, filePath); // 保证文件路径合法性，处理相对路径  
            var cacheFilePath = filePath;
            // A missing file yields default(T), null for reference types, rather than an
            // exception.
            if (!File.Exists(cacheFilePath)) return default(T);
            return Deserialize<T>(File.ReadAllText(cacheFilePath));
        }

        /// <summary> 
        /// 删除指定path的文件   
        /// </summary> 
        public static void DeleteFile(string filePath)
        {
            if (!filePath.Contains(":")) filePath = Path.Combine(AppPath, filePath); // 保证文件路径合法性，处理相对路径  
            if (File.Exists(filePath)) File.Delete(filePath);
        }

        /// <summary> 
        /// 反序列化为指定类型的对象，可以将不带类型信息的Object order转换为强类型的类对象  
        /// </summary> 
        public static T Deserialize<T>(string dataString)
        {
            if (typeof(T) == typeof(JObject))
            {
                // Text is parsed once and re-rendered through ToString before JObject.Parse reads
                // it into T.
                dataString = (JsonConvert.DeserializeObject(dataString)).ToString();
                return JObject.Parse(dataString).ToObject<T>();
            }
            // Text not starting with "{" (arrays, primitives, or leading whitespace) goes through
            // typed deserialization; objects are parsed into a JObject first.
            if (!dataString.StartsWith("{")) return JsonConvert.DeserializeObject<T>(dataString);
            return JObject.Parse(dataString).ToObject<T>();
        }

        public static string Serialize(object obj)
        {
            // ISO dates with RoundtripKind keep each DateTime's kind and offset in the text.
            return JsonConvert.SerializeObject(obj, Formatting.Indented, new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.IsoDateFormat, DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });
        }

        public static string SerializeJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented, new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.IsoDateFormat, DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });        
        }

        public static object DeserializeJson(string jsonText)
        {
            // Without a target type the result is a JSON token object, not a typed instance.
            return JsonConvert.DeserializeObject(jsonText);
        }

        public static T DeserializeJson<T>(string jsonText)
        {
            return JsonConvert.DeserializeObject<T>(jsonText, new JsonSerializerSettings { DateFormatHandling = DateFormatHandling.IsoDateFormat, DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind });
        }

        public static object ConvertType(object obj, Type toType)
        {
            // Converts by serializing to JSON and reading back as toType, so members are matched
            // by name.
            return JsonConvert.DeserializeObject(Serialize(obj), toType);
        }
    }
}
