/*
 * Small extension helpers for moving values between database nulls and CLR nulls, turning values
 * into trimmed text, and reading enum names and nested exceptions.
 */
using System;

namespace ALDANIX.EvlaTra
{
    public static class Extensions
    {
        /// <summary>
        /// Both null and DBNull.Value come back as null; any other value is returned unchanged.
        /// </summary>
        public static object DbNullToNull(this object obj)
        {
            switch (obj)
            {
                case null:
                case DBNull _:
                    return null;
                default:
                    return obj;
            }
        }

        // Treats an empty array text ("[]") as an empty string.
        public static string ToStringFromObject(this object obj)
        {
            if (obj == null)
            {
                return "";
            }

            var response = obj.ToString().Trim();
            return response == "[]" ? "" : response;
        }

        public static object NullToDbNull(this object obj)
        {
            return obj ?? DBNull.Value;
        }

        public static bool IsDbNull(this object obj)
        {
            return obj is DBNull;
        }

        /// <summary>
        /// Null becomes defaultValue, which is the type's default (0 or false, for example) unless
        /// one is given.
        /// </summary>
        public static T DefaultIfNull<T>(this T? obj, T defaultValue = default) where T : struct
        {
            return obj ?? defaultValue;
        }

        /// <summary>
        /// Enum.GetName returns null for a value not defined in the enum, such as a combination of
        /// flags.
        /// </summary>
        public static string EnumToString(this Enum obj)
        {
            return Enum.GetName(obj.GetType(), obj);
        }

        /// <summary>
        /// Follows InnerException down to the deepest exception, and returns ex itself when it has
        /// none.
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
    }
}
