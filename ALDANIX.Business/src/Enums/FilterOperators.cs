/*
 * Lists filter comparison operators as byte-backed codes, so any added value must fit within 0 to
 * 255.
 */
namespace ALDANIX.Business.Enums
{
    public enum FilterOperators : byte
    {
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
        /// <summary>
        /// Zero, so default(FilterOperators) is None even though it is listed last.
        /// </summary>
        None = 0
    }
}
