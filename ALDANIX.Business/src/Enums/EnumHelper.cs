/*
 * Reflects over an enum's public static fields, which are its members, to list its values and
 * names and to turn each member into display text from its DisplayAttribute. GetDisplayValues and
 * GetSourceValues chain GetNames, Parse and GetDisplayValue, so T must be the same enum type as
 * the value passed in, or the casts to T fail. Display text comes from a resource lookup when the
 * attribute names a resource type, otherwise from the attribute's Name, otherwise from the member
 * name.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace ALDANIX.Business.Enums
{
    public static class EnumHelper<T>
    {
        public static IList<T> GetValues(System.Enum value)
        {
            var enumValues = new List<T>();

            foreach (System.Reflection.FieldInfo fi in value.GetType().GetTypeInfo().GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
            {
                // Parsing by name is case-sensitive here, unlike Parse below; the cast throws
                // InvalidCastException when T is not the enum's own type.
                enumValues.Add((T)System.Enum.Parse(value.GetType(), fi.Name, false));
            }

            return enumValues;
        }

        public static T Parse(string value)
        {
            // Case-insensitive match on member name; an unknown name throws ArgumentException.
            return (T)System.Enum.Parse(typeof(T), value, true);
        }

        public static IList<string> GetNames(System.Enum value)
        {
            return value.GetType().GetTypeInfo().GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Select(fi => fi.Name).ToList();
        }

        public static IList<string> GetDisplayValues(System.Enum value)
        {
            return GetNames(value).Select(obj => GetDisplayValue(Parse(obj))).ToList();
        }

        public static List<KeyValuePair<string, object>> GetSourceValues(System.Enum value)
        {
            // Keyed by display text, so two members with the same display text make ToDictionary
            // throw ArgumentException; the dictionary is then copied into a list of pairs.
            return new List<KeyValuePair<string, object>>(GetNames(value).Select(obj => new KeyValuePair<string, object>(GetDisplayValue(Parse(obj)), Parse(obj))).ToDictionary(x => x.Key, x => x.Value));
        }

        private static string LookupResource(System.Type resourceManagerProvider, string resourceKey)
        {
            // NonPublic is included so an internal static ResourceManager property is found too;
            // the first such property wins.
            foreach (System.Reflection.PropertyInfo staticProperty in resourceManagerProvider.GetTypeInfo().GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                if (staticProperty.PropertyType == typeof(ResourceManager))
                {
                    ResourceManager resourceManager = (ResourceManager)staticProperty.GetValue(null, null);
                    // GetString gives null for a key absent from the resources; the key fallback
                    // below applies only when the type has no ResourceManager property at all.
                    return resourceManager.GetString(resourceKey);
                }
            }

            return resourceKey; // Fallback with the key name
        }

        public static string GetDisplayValue(T value)
        {
            var fieldInfo = value.GetType().GetTypeInfo().GetField(value.ToString());

            var descriptionAttributes = fieldInfo.GetCustomAttributes(typeof(DisplayAttribute), false) as DisplayAttribute[];

            if (descriptionAttributes != null && descriptionAttributes.Length > 0 && descriptionAttributes[0].ResourceType != null)
                return LookupResource(descriptionAttributes[0].ResourceType, descriptionAttributes[0].Name);

            // A null array means the attributes could not be cast to DisplayAttribute[]; the
            // caller then gets an empty string rather than the member name.
            if (descriptionAttributes == null) return string.Empty;
            return (descriptionAttributes.Length > 0) ? descriptionAttributes[0].Name : value.ToString();
        }
    }
}
