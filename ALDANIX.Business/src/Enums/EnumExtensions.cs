/*
 * Returns the member name of an enum value, or null when the value has no named member.
 */
using System;

namespace ALDANIX.Business.Enums
{
    public static class EnumExtensions
    {
        public static string EnumToString(this System.Enum s)
        {
            return Enum.GetName(s.GetType(), s);
        }
    }
}
