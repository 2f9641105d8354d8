/*
 * Describes one data grid column: its field and display names, data type, filter settings, cell
 * and header options, search name and export defaults. Two members are computed: IsExportable from
 * DataType, and CellOptionsType from CellOptions. GridColumnOption holds a cell's type, URL,
 * conditions, data, params and a list of CellStyleInfo colour entries, each with a condition.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.DataRequest
{

    public class GridColumnInfo
    {
        public string Key { get; set; }
        public string FieldName { get; set; }
        public string ColumnName { get; set; }
        public string DataType { get; set; }
        public string FilterField { get; set; }
        public GridColumnOption CellOptions { get; set; }
        public dynamic HeaderOptions { get; set; }
        public bool Multiline { get; set; }
        /// <summary>
        /// Starts empty, so filter values can be added without creating the list first.
        /// </summary>
        public List<string> FilterValues { get; set; } = new List<string>();
        public string SearchColumnName { get; set; }
        /// <summary>
        /// Only a DataType of "trends" in any casing is excluded. A null DataType gives null !=
        /// "trends", so that column counts as exportable. ToLower uses the current culture.
        /// </summary>
        public bool IsExportable { get { return this.DataType?.ToLower() != "trends"; } }
        public string ExportDefaultValue { get; set; }
        public int Index { get; set; }

        /// <summary>
        /// Null when CellOptions is null; a GridColumnOption made by its constructor reports "text"
        /// until Type is changed.
        /// </summary>
        public string CellOptionsType { get { return this.CellOptions?.Type; } }
    }


    public class GridColumnOption
    {
        public string Type { get; set; }
        public string Url { get; set; }
        public Dictionary<string, dynamic> Condition { get; set; }
        public Dictionary<string, dynamic> Data { get; set; }
        public Dictionary<string, string> Params { get; set; }
        public List<CellStyleInfo> Style { get; set; }

        public GridColumnOption()
        {
            // "text" is the starting type, and every collection is created here, so a new option
            // has no null members.
            Type = "text";
            Data = new Dictionary<string, dynamic>();
            Condition = new Dictionary<string, dynamic>();
            Params = new Dictionary<string, string>();
            Style = new List<CellStyleInfo>();
        }
    }

    public class CellStyleInfo
    {
        public string Color { get; set; }
        public dynamic Condition { get; set; }
    }
}
