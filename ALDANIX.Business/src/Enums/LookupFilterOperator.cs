/*
 * Lists lookup filter operators, separate from FilterOperator, with implicit values and StartsWith
 * as 0 and the default.
 */
namespace ALDANIX.Business.Enums
{
    public enum LookupFilterOperator
    {
        StartsWith, Contains, Equals,  NotEqual, IsNull, IsNotNull, NotContain
    }
}
