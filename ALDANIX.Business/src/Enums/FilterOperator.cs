/*
 * Lists comparison operators for data filters, stored in a single byte with fixed values 0 to 19.
 * None is 0 and the default, so a filter created without an operator holds None. Any added value
 * must stay below 256 to fit the byte type.
 */
namespace ALDANIX.Business.Enums
{
    public enum FilterOperator : byte
    {
        None = 0,
        Contains = 1,
        Equals = 2,
        NotEqual = 3,
        IsNull = 4,
        IsNotNull = 5,
        DoesNotContain = 6,
        Between = 7,
        StartWith = 8,
        EndWith = 9,
        Greater = 10,
        GreaterEquals = 11,
        Less = 12,
        LessEquals = 13,
        Includes = 14,
        IncludesString = 15,
        NotStartWith = 16,
        NotEndWith = 17,
        NullOrEmptyParameter = 18,
        NotNullOrEmptyParameter = 19
    }
}
