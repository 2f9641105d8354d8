/*
 * Maps a data field name to a grid column heading and a data type name.
 */
namespace ALDANIX.Business
{
    public class GridColumnInfo
    {
        public string Key { get; set; }

        public string FieldName { get; set; }

        public string ColumnName { get; set; }

        public string DataType { get; set; }
    }
}
