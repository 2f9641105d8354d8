/*
 * Holds a field name and a sort direction. AcendingOrder sets the direction to "ASC" and
 * DecendingOrder sets it to "DESC", while setting the properties directly accepts any string or
 * null.
 */
namespace ALDANIX.Business.DataSynchronization
{
    public sealed class DataOrdering
    {
        public string? FieldName { get; set; }
        public string? Direction { get; set; }
        public static DataOrdering AcendingOrder(string fieldName)
        {
            return new DataOrdering { FieldName = fieldName, Direction = "ASC" };
        }
        public static DataOrdering DecendingOrder(string fieldName)
        {
            return new DataOrdering { FieldName = fieldName, Direction = "DESC" };
        }
    }
}
