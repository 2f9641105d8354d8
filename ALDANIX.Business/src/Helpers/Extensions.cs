/*
 * Stateless helper and extension methods: tolerant JSON deserialization, case-tolerant key lookup
 * and upsert on JObject and dictionaries, DataRow and DBNull conversion, time zone shifting of
 * DateTime values, building typed lists from untyped sequences, and flattening an object into a
 * JObject with extra formatted date, phone and casing keys. No method keeps state between calls.
 * The time zone helpers share one rule: when parsing, lookup or conversion fails, the input
 * DateTime is returned unchanged instead of throwing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace ALDANIX.Business.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// The Error handler marks every error handled so deserialization carries on and only the
        /// flag records it; MissingMemberHandling.Error makes a JSON property with no matching
        /// member on T count as a failure. On false, result may be default or partly filled.
        /// </summary>
        public static bool TryParseJson<T>(string @this, out T result)
        {
            bool success = true;
            var settings = new JsonSerializerSettings
            {
                Error = (sender, args) => { success = false; args.ErrorContext.Handled = true; },
                MissingMemberHandling = MissingMemberHandling.Error
            };
            result = JsonConvert.DeserializeObject<T>(@this, settings);
            return success;
        }

        public static Dictionary<string, object> ConvertToDictionary(this DataRow row)
        {
            // Values are copied as read, so DBNull stays DBNull; DbNullToNull below turns it into
            // null.
            var dictionary = row.Table.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => row[c]);
            // The OrdinalIgnoreCase copy lets callers read columns in any casing; two column names
            // differing only in case make Add throw ArgumentException.
            var resultDictionary = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            foreach (var dic in dictionary)
            {
                resultDictionary.Add(dic.Key, dic.Value);
            }

            return resultDictionary;
        }

        /// <summary>
        /// Tries the name as given, then with its first letter lowered, then raised, so "PatientId"
        /// also finds "patientId"; returns default(T) when none exists. An empty name that is not a
        /// key throws at Substring.
        /// </summary>
        public static T GetValue<T>(this JObject jo, string propertyName)
        {
            if (jo.ContainsKey(propertyName))
                return jo[propertyName].Value<T>();

            var lower = propertyName.Substring(0, 1).ToLower() + propertyName.Substring(1);
            if (jo.ContainsKey(lower))
                return jo[lower].Value<T>();

            var upper = propertyName.Substring(0, 1).ToUpper() + propertyName.Substring(1);
            if (jo.ContainsKey(upper))
                return jo[upper].Value<T>();

            return default;
        }

        /// <summary>
        /// Same three-step lookup as GetValue, overwriting whichever key already exists with its
        /// casing kept, so a JObject holding "patientId" is updated in place rather than gaining
        /// "PatientId"; only when none matches is the name added as given.
        /// </summary>
        public static void UpsertValue(this JObject jo, string propertyName, object propertyValue)
        {
            if (jo.ContainsKey(propertyName))
            {
                jo[propertyName] = JToken.FromObject(propertyValue);
                return;
            }

            var lower = propertyName.Substring(0, 1).ToLower() + propertyName.Substring(1);
            if (jo.ContainsKey(lower))
            {
                jo[lower] = JToken.FromObject(propertyValue);
                return;
            }

            var upper = propertyName.Substring(0, 1).ToUpper() + propertyName.Substring(1);
            if (jo.ContainsKey(upper))
            {
                jo[upper] = JToken.FromObject(propertyValue);
                return;
            }

            jo.Add(propertyName, JToken.FromObject(propertyValue));
        }

        /// <summary>
        /// Dictionary form of the same rule; with a case-insensitive dictionary, such as one from
        /// ConvertToDictionary, the first check already matches any casing.
        /// </summary>
        public static void UpsertValue(this Dictionary<string, object> jo, string propertyName, object propertyValue)
        {
            if (jo.ContainsKey(propertyName))
            {
                jo[propertyName] = propertyValue;
                return;
            }

            var lower = propertyName.Substring(0, 1).ToLower() + propertyName.Substring(1);
            if (jo.ContainsKey(lower))
            {
                jo[lower] = propertyValue;
                return;
            }

            var upper = propertyName.Substring(0, 1).ToUpper() + propertyName.Substring(1);
            if (jo.ContainsKey(upper))
            {
                jo[upper] = propertyValue;
                return;
            }

            jo.Add(propertyName, propertyValue);
        }

        public static T DefaultIfNull<T>(this T? obj, T defaultValue = default) where T : struct
        {
            return obj ?? defaultValue;
        }

        /// <summary>
        /// Follows InnerException links to the deepest one, returning ex itself when it has none.
        /// </summary>
        public static Exception GetInnerException(this Exception ex)
        {
            var innerEx = ex;

            while (innerEx.InnerException != null)
            {
                innerEx = innerEx.InnerException;
            }

            return innerEx;
        }

        /// <summary>
        /// Adds the Offset of userTimeZone, parsed by DateTimeOffset.Parse after single quotes are
        /// stripped, to the UTC form of the value; ToUniversalTime treats Unspecified as local
        /// time. With offset -05:00, a UTC-kind 15:00 becomes 10:00.
        /// </summary>
        public static DateTime ToUserTimeZone(this DateTime dateTime, string userTimeZone)
        {
            try
            {
                if (string.IsNullOrEmpty(userTimeZone)) return dateTime;
                // The default DateTime is returned unshifted, as is any input whose offset text
                // fails to parse.
                if (dateTime == new DateTime()) return dateTime;
                var offset = DateTimeOffset.Parse(userTimeZone.Replace("'", ""));
                return dateTime.ToUniversalTime() + offset.Offset;
            }
            catch (Exception)
            {
                return dateTime;
            }
        }

        public static DateTime ToUserTimeZone(this DateTime dateTime, string userLocalTime, string userLocalTimeZone)
        {
            // With no zone id, falls back to the offset-string form above.
            if (string.IsNullOrEmpty(userLocalTimeZone)) return dateTime.ToUserTimeZone(userLocalTime);
            try
            {
                // An unknown id, or a dateTime of Local kind passed to ConvertTimeFromUtc, throws;
                // the catch then returns the input unchanged.
                TimeZoneInfo centralTimeZone = TimeZoneInfo.FindSystemTimeZoneById(userLocalTimeZone);
                // ConvertTimeFromUtc treats Unspecified as UTC, whereas the offset-string form
                // converts from local time first.
                return TimeZoneInfo.ConvertTimeFromUtc(dateTime, centralTimeZone);
            }
            catch (Exception)
            {
                return dateTime;
            }
        }

        public static DateTime ToESTTimeZone(this DateTime dateTime)
        {
            try
            {
                // Fixed zone id; if the host cannot find it or the conversion throws, the input
                // comes back unchanged.
                TimeZoneInfo centralTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                return TimeZoneInfo.ConvertTimeFromUtc(dateTime, centralTimeZone);
            }
            catch (Exception)
            {
                return dateTime;
            }
        }

        public static DateTime ToPSTTimeZone(this DateTime dateTime)
        {
            try
            {
                // Same pattern as ToESTTimeZone with another fixed zone id.
                TimeZoneInfo centralTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Pacific Standard Time");
                return TimeZoneInfo.ConvertTimeFromUtc(dateTime, centralTimeZone);
            }
            catch (Exception)
            {
                return dateTime;
            }
        }

        public static DateTime ToCSTTimeZone(this DateTime dateTime)
        {
            try
            {
                // Same pattern as ToESTTimeZone with another fixed zone id.
                TimeZoneInfo centralTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Central Standard Time");
                return TimeZoneInfo.ConvertTimeFromUtc(dateTime, centralTimeZone);
            }
            catch (Exception)
            {
                return dateTime;
            }
        }

        /// <summary>
        /// Alias for the offset-string ToUserTimeZone.
        /// </summary>
        public static DateTime AdjustUserTimeZone(this DateTime dateTime, string userTimeZone)
        {
            return dateTime.ToUserTimeZone(userTimeZone);
        }

        /// <summary>
        /// Inverse of ToUserTimeZone, subtracting the offset instead of adding it. The two undo
        /// each other for UTC-kind values: with offset -05:00, 15:00 becomes 10:00 and back to
        /// 15:00, since the shifted result keeps UTC kind and ToUniversalTime leaves it alone.
        /// </summary>
        public static DateTime ReduceUserTimeZone(this DateTime dateTime, string userTimeZone)
        {
            try
            {
                if (string.IsNullOrEmpty(userTimeZone)) return dateTime;
                if (dateTime == new DateTime()) return dateTime;
                var offset = DateTimeOffset.Parse(userTimeZone.Replace("'", ""));
                return dateTime.ToUniversalTime() - offset.Offset;
            }
            catch (Exception)
            {
                return dateTime;
            }
        }

        /// <summary>
        /// Creates a List of the first element's runtime type and copies every element in, giving a
        /// typed list for anonymous-type sequences; an empty sequence throws, a null first element
        /// fails at GetType, and a later element of another type makes Add throw.
        /// </summary>
        public static IList ToAnonymousList(this IEnumerable enumerable)
        {
            var enumerator = enumerable.GetEnumerator();

            if (!enumerator.MoveNext())
            {
                throw new Exception("?? No elements??");
            }

            object first = enumerator.Current;
            IList list = (IList)typeof(List<>).MakeGenericType(first.GetType()).GetConstructor(Type.EmptyTypes).Invoke(null);
            list.Add(first);

            while (enumerator.MoveNext())
            {
                list.Add(enumerator.Current);
            }

            return list;
        }

        /// <summary>
        /// Uses the query's ElementType instead of a first element, so an empty query yields an
        /// empty list; the foreach executes the query.
        /// </summary>
        public static IList ToAnonymousList(this IQueryable source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            IList list = (IList)typeof(List<>).MakeGenericType(source.ElementType).GetConstructor(Type.EmptyTypes).Invoke(null);

            foreach (var item in source)
            {
                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// Maps DBNull, as read from ADO.NET rows, to null and passes every other value through.
        /// </summary>
        public static object DbNullToNull(this object obj)
        {
            if (obj == null)
                return null;

            if (obj is DBNull)
                return null;

            return obj;
        }

        /// <summary>
        /// Serializes obj to a JObject and adds derived string keys beside its public properties.
        /// JObject.Add throws on an existing key, so obj must not already expose names like the
        /// derived keys, except the Masked key, which is checked first.
        /// </summary>
        public static object ExtendObjectProperties(object obj)
        {
            var jo = JObject.FromObject(obj);

            var properties = obj.GetType().GetProperties();

            for (int i = 0; i < properties.Length; i++)
            {
                var p = properties[i];

                if (p.PropertyType == typeof(DateTime))
                {
                    var dt = (DateTime)p.GetValue(obj);

                    // Four renderings: the culture's short date, 12-hour time with AM/PM, 24-hour
                    // time, and day/month/year, where "/" becomes the culture's date separator.
                    jo.Add(p.Name + "DateOnly", new JValue(dt.ToString("d")));
                    jo.Add(p.Name + "TimeOnly", new JValue(dt.ToString("hh:mm tt")));
                    jo.Add(p.Name + "TimeOnlyHHmm", new JValue(dt.ToString("HH:mm")));
                    jo.Add(p.Name + "DateOnlyDDMMYYYY", new JValue(dt.ToString("dd/MM/yyyy")));
                }

                if (p.PropertyType == typeof(DateTime?))
                {
                    var dt = (DateTime?)p.GetValue(obj);

                    // A null DateTime? gives empty strings under the same four keys.
                    jo.Add(p.Name + "DateOnly", new JValue(dt.HasValue ? dt.Value.ToString("d") : ""));
                    jo.Add(p.Name + "TimeOnly", new JValue(dt.HasValue ? dt.Value.ToString("hh:mm tt") : ""));
                    jo.Add(p.Name + "TimeOnlyHHmm", new JValue(dt.HasValue ? dt.Value.ToString("HH:mm") : ""));
                    jo.Add(p.Name + "DateOnlyDDMMYYYY", new JValue(dt.HasValue ? dt.Value.ToString("dd/MM/yyyy") : ""));
                }

                // Any property whose name contains phone or fax, in any case, is read as a string,
                // so it must be of type string or the cast throws.
                if (p.Name.ToLower().Contains("phone") || p.Name.ToLower().Contains("fax"))
                {
                    var p1 = ((string)p.GetValue(obj));
                    var p1Masked = p1;

                    // Keeps digits only; 1234567890 masks to (123) 456-7890 and 11234567890 to 1
                    // (123) 456-7890. Any other digit count leaves the masked value as the
                    // original unstripped text.
                    if (!string.IsNullOrEmpty(p1)) p1 = new string(p1.Where(c => char.IsDigit(c)).ToArray());

                    if (p1 != null && p1.Length == 10) p1Masked = "(" + p1.Remove(3) + ") " + p1.Remove(0, 3).Remove(3, 4) + "-" + p1.Remove(0, 6);

                    if (p1 != null && p1.Length == 11) p1Masked = p1.Remove(1) + " (" + p1.Remove(0, 1).Remove(3, 7) + ") " + p1.Remove(0, 4).Remove(3, 4) + "-" + p1.Remove(0, 7);

                    // Skips adding when the JObject already has this key, for example from a
                    // property of obj with that name.
                    if (!jo.Properties().Any(x => x.Name == p.Name + "Masked"))
                    {
                        jo.Add(p.Name + "Masked", new JValue(p1Masked));
                    }
                }

                // Upper and lower case copies use the current culture; a null string gives null
                // values.
                if (p.PropertyType == typeof(string))
                {
                    jo.Add(p.Name + "ToUpper", new JValue(((string)p.GetValue(obj))?.ToUpper()));
                    jo.Add(p.Name + "ToLower", new JValue(((string)p.GetValue(obj))?.ToLower()));
                }
            }

            return jo;
        }

        /// <summary>
        /// Lowers only an uppercase first character, so "PatientId" becomes "patientId"; null,
        /// empty and already lowercase strings come back as is.
        /// </summary>
        public static string FirstCharToLowerCase(this string str)
        {
            if (!string.IsNullOrEmpty(str) && char.IsUpper(str[0]))
                return str.Length == 1 ? char.ToLower(str[0]).ToString() : char.ToLower(str[0]) + str.Substring(1, str.Length - 1);

            return str;
        }
    }
}
