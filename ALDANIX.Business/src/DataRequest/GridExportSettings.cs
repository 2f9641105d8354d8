/*
 * Holds settings for exporting grid data. GridExportSettings has the column lists, the mappings
 * and result columns, and flags for flipping and ignoring master details. AggregateExportSettings
 * describes an aggregated export with optional grouping by month and per-column aggregate
 * settings. ExportColumnSetting shapes one mapped column, with ExportColumnSkipSetting entries of
 * column, field and value attached to it.
 */
using System.Collections.Generic;
using ALDANIX.Business.Enums;

namespace ALDANIX.Business.DataRequest
{
    public class GridExportSettings
    {
        public bool IsFlipped { get; set; }
        public bool IgnoreMasterDetails { get; set; }
        /// <summary>
        /// Mappings and ResultColumns have no initialiser and stay null until set, while Columns
        /// and ExtraColumns start as empty lists.
        /// </summary>
        public List<ExportColumnSetting> Mappings { get; set; }
        public List<GridColumnInfo> Columns { get; set; } = new List<GridColumnInfo>();
        public List<GridColumnInfo> ExtraColumns { get; set; } = new List<GridColumnInfo>();
        public Dictionary<string, string> ResultColumns { get; set;}
    }

    public class AggregateExportSettings
    {
        public bool GroupByMonth { get; set; }
        public string GroupByMonthDateField { get; set; }
        /// <summary>
        /// Starts as an empty list, and GroupByMonth defaults to false.
        /// </summary>
        public List<AggregateExportColumnSetting> Columns { get; set; } = new List<AggregateExportColumnSetting>();
    }

    /// <summary>
    /// None of the dictionaries or the Skip list is created here, so ReplaceData, MapData and Skip
    /// are null unless the settings supply them. Every flag defaults to false.
    /// </summary>
    public class ExportColumnSetting
    {
        public string Item1 { get; set; }
        public string Item2 { get; set; }
        public bool Combined { get; set; }
        public bool SkipPendingResults { get; set; }
        public bool IsTAT { get; set; }
        public bool IsFinalDate { get; set; }
        public bool IsAnyDate { get; set; }
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public Dictionary<string, string> ReplaceData { get; set; }
        public Dictionary<string, string> MapData { get; set; }
        public List<ExportColumnSkipSetting> Skip { get; set; }
    }

    public class AggregateExportColumnSetting
    {
        public string FieldName { get; set; }
        public string AggregateFieldName { get; set; }
        public string ColumnName { get; set; }
        /// <summary>
        /// An unset AggregateType is Header, the zero value of GridExportAggregateType.
        /// </summary>
        public GridExportAggregateType AggregateType { get; set; }

        public string DateStringFormat { get; set; }

        /// <summary>
        /// Filters is null by default, unlike the Columns list in AggregateExportSettings that
        /// holds these settings.
        /// </summary>
        public List<FieldFilterInfo> Filters { get; set; }
    }

    public class ExportColumnSkipSetting
    {
        public string Column { get; set; }
        public string Field { get; set; }
        public string Value { get; set; }
    }
}
