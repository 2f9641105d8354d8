using System;

namespace ALDANIX.ZalnoDex
{
    public static class Extensions
    {
        /// <summary>
        /// Safely converts a string to bool - true,T is true - false or F is false, else is real conversion.
        /// Null and DBNull are false.
        /// </summary>
        public static bool ToBoolean(this object obj)
        {
            switch (obj)
            {
                case null:
                    return false;
                case DBNull _:
                    return false;
                case "F":
                    return false;
                case "T":
                    return true;
                default:
                    return Convert.ToBoolean(obj);
            }
        }

        /// <summary>
        /// If the object is of type DBNull null is returned - else the object is returned.
        /// </summary>
        public static object DbNullToNull(this object obj)
        {
            switch (obj)
            {
                case null:
                    return null;
                case DBNull _:
                    return null;
            }

            return obj;
        }

        /// <summary>
        /// Converts an object to string trimmed first set to "" if the result is [], 
        /// if object is null then "" is returned.
        /// </summary>
        public static string ToStringFromObject(this object obj)
        {
            if (obj == null)
                return "";

            var val = obj.ToString().Trim();
            if (val == "[]")
                return "";

            return val;
        }

        /// <summary>
        /// If the object is null DBNull is returned - else the object is returned.
        /// </summary>
        public static object NullToDbNull(this object obj)
        {
            return obj ?? DBNull.Value;
        }

        /// <summary>
        /// If the object is of type DBNull true is returned - else false is returned.
        /// </summary>
        public static bool IsDbNull(this object obj)
        {
            return obj is DBNull;
        }

        /// <summary>
        /// Example: ((int?)null).DefaultIfNull(5) is 5, and ((int?)3).DefaultIfNull(5) is 3.
        /// </summary>
        public static T DefaultIfNull<T>(this Nullable<T> obj, T defaultValue = default(T)) where T : struct
        {
            return obj.HasValue ? obj.GetValueOrDefault() : defaultValue;
        }

        /// <summary>
        /// Returns null for a value that is not a named member, such as a combined flag value.
        /// </summary>
        public static string EnumToString(this Enum obj)
        {
            return Enum.GetName(obj.GetType(), obj);
        }

        /// <summary>
        /// Gets the absolute core exception returns exception it self if base.
        /// </summary>
        public static Exception GetInnerException(this Exception ex)
        {
            var obj = ex;
            while (obj.InnerException != null)
                obj = obj.InnerException;

            return obj;
        }
    }
}
