using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace ALDANIX.Business.Helpers
{
    /// <summary>
    /// Collective Enum Helpers
    /// </summary>                       
    /// <typeparam name="T">Type of Enum</typeparam>
    public static class EnumHelper<T>
    {
        /// <summary>List of FieldInfo from enum</summary>
        /// <param name="value">Enumerated object</param>
        /// <returns>IList of types</returns>
        public static IList<T> GetValues(Enum value)
        {
            var enumValues = new List<T>();

            // With the Static flag, only the enum's named members are listed, not its instance
            // value field.
            foreach (FieldInfo fi in value.GetType().GetTypeInfo().GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                // Throws InvalidCastException when T is not the enum type of value. This parse is
                // case-sensitive.
                enumValues.Add((T)Enum.Parse(value.GetType(), fi.Name, false));
            }

            return enumValues;
        }

        /// <summary>Parse generic base on type</summary>
        /// <param name="value">Value of enum</param>
        /// <returns>Base on generic type</returns>
        public static T Parse(string value)
        {
            // Ignores case and throws ArgumentException for an unknown name. A numeric string such
            // as "3" parses even if no member has that value.
            return (T)Enum.Parse(typeof(T), value, true);
        }

        /// <summary>List of the enum names</summary>
        /// <param name="value">Enumerated object</param>
        /// <returns>IList of strings</returns>
        public static IList<string> GetNames(Enum value)
        {
            return value.GetType().GetTypeInfo().GetFields(BindingFlags.Static | BindingFlags.Public).Select(fi => fi.Name).ToList();
        }

        /// <summary>Gets the display attribute out for UI consumption</summary>
        /// <param name="value">Enum value</param>
        /// <returns>List of name</returns>
        public static IList<string> GetDisplayValues(Enum value)
        {
            // Names come from value's type but are parsed as T, so value must be of enum type T.
            return GetNames(value).Select(obj => GetDisplayValue(Parse(obj))).ToList();
        }

        /// <summary>Gets the display attribute out for UI consumption</summary>
        /// <param name="value">Enum value</param>
        /// <returns>List of key value pair</returns>
        public static List<KeyValuePair<string, object>> GetSourceValues(Enum value)
        {
            // ToDictionary throws if two members share a display value, or if a display value is
            // null.
            return new List<KeyValuePair<string, object>>(GetNames(value).Select(obj => new KeyValuePair<string, object>(GetDisplayValue(Parse(obj)), Parse(obj)))
                .ToDictionary(x => x.Key, x => x.Value));
        }

        /// <summary>Look up a resource string through the provider's ResourceManager</summary>
        /// <param name="resourceManagerProvider">Type exposing a ResourceManager</param>
        /// <param name="resourceKey">Resource key</param>
        /// <returns>Resource string value</returns>
        private static string lookupResource(Type resourceManagerProvider, string resourceKey)
        {
            foreach (PropertyInfo p in resourceManagerProvider.GetTypeInfo().GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Only the first ResourceManager property is used. Its GetString returns null for
                // an unknown key, so the key fallback below applies only when no such property
                // exists.
                if (p.PropertyType == typeof(ResourceManager))
                {
                    var resourceManager = (ResourceManager)p.GetValue(null, null);
                    return resourceManager.GetString(resourceKey);
                }
            }

            return resourceKey; // fallback with the key name
        }

        /// <summary>Get the Enum display value</summary>
        /// <param name="value">The T value</param>
        /// <returns>Display name</returns>
        public static string GetDisplayValue(T value)
        {
            // A value that is not a single defined member, such as a flags combination, has no
            // matching field, so fieldInfo is null and the next line throws.
            var fieldInfo = value.GetType().GetTypeInfo().GetField(value.ToString());
            DisplayAttribute[] displayAttributes = fieldInfo.GetCustomAttributes(typeof(DisplayAttribute), false) as DisplayAttribute[];

            // Without a DisplayAttribute the member name is returned. With one and no
            // ResourceType, its Name is used as is.
            if (displayAttributes != null && displayAttributes.Length != 0 && displayAttributes[0].ResourceType != null)
                return lookupResource(displayAttributes[0].ResourceType, displayAttributes[0].Name);
            else
                return null == displayAttributes ? string.Empty : displayAttributes.Length != 0 ? displayAttributes[0].Name : value.ToString();
        }
    }   
}
