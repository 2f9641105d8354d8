/*
 * Holds the definition of one grid view: its keys, display text, an optional linked master-details
 * view with its filter, columns, row and grid actions, and export settings, plus an optional
 * per-role data request override. Newtonsoft.Json serializes it, with UsedInRoles left out.
 */
using ALDANIX.Business.Enums;
using ALDANIX.Business.SupportClasses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ALDANIX.Business.DataRequest
{
    /// <summary>
    /// The debugger shows each instance as its key and title, for example "orders: Open Orders".
    /// </summary>
    [DebuggerDisplay("{Key}: {Title}")]
    public class GridViewInfo
    {
        public string Key { get; set; }
        public string DataRequestKey { get; set; }
        public string MasterDetailsKey { get; set; }
        public GridViewInfo MasterDetails { get; set; }
        public FieldFilterInfo MasterDetailsFilter { get; set; }
        public bool DetailsGlobalSearchEnabled { get; set; }
        public bool AllowUnauthorizedAccess { get; set; }
        public string Title { get; set; }
        public string Help { get; set; }
        public string HelpType { get; set; }
        public string EntityName { get; set; }
        public string Description { get; set; }
        public string ExportFormat { get; set; }
        public GridActionInfo RowAction { get; set; }
        public TimelineInfo Timeline { get; set; }
        public GridModuleInfo Comments { get; set; }      
        public bool IsExportable { get; set; }
        public string FormKey { get; set; }
        public GridViewType Type { get; set; }
        /// <summary>
        /// Computed from Type on every read and has no setter.
        /// </summary>
        public string TypeString => Type.EnumToString();
        public DateTime DateStamp { get; set; }
        /// <summary>
        /// Kept out of JSON output, so role usage never reaches serialized view definitions.
        /// </summary>
        [JsonIgnore]
        public string UsedInRoles { get; set; }
        public GridExportSettings ExportSettings { get; set; }
        public AggregateExportSettings AggregateExportSettings { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add columns without a null check unless a null
        /// list is assigned.
        /// </summary>
        public List<GridColumnInfo> Columns { get; set; } = new List<GridColumnInfo>();
        public List<GridActionInfo> Actions { get; set; } = new List<GridActionInfo>();
        public List<GridActionInfo> GridActions { get; set; } = new List<GridActionInfo>();

        public List<string> GlobalSearchRankSort { get; set; } = new List<string>();
        public RoleDataRequest OverwrittenDataRequest { get; set; } = new RoleDataRequest();

        /// <summary>
        /// False when OverwrittenDataRequest is null or its Overwritten flag is false. The
        /// initializer supplies an instance, so null arises only from an explicit assignment.
        /// </summary>
        public bool HasOverwrittenDataRequest => OverwrittenDataRequest?.Overwritten ?? false;
    }            
}
