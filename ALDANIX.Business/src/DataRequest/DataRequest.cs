/*
 * Describes a stored data request: the repository and optional join, the columns, orderings,
 * grouping, filters and follow-up commands, plus access flags. The constructor and the
 * initializers make every list start out empty rather than null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using ALDANIX.Business.Request;
using System;

namespace ALDANIX.Business.DataRequest
{
    /// <summary>
    /// The debugger shows the request by its Key.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Key}")]
    public class DataRequest
    {
        public string Key { get; set; }
        public string RepoName { get; set; }
        public string JoinRepo { get; set; }
        public string JoinWhereClause { get; set; }
        public string JoinField { get; set; }
        public string JoinOnField { get; set; }

        public List<string> Columns { get; set; }
        public List<OrderingInfo> Orderings { get; set; }

        public string DesignName { get; set; }
        public string Description { get; set; }
        public string MapToProp { get; set; }
        public DateTime? LastModified { get; set; }

        public List<string> MapToPropFields { get; set; }
        public List<string> GroupBy { get; set; } = new List<string>();
        public List<string> DistinctColumns { get; set; } = new List<string>();



        public List<RepoCommandRequest> FinalCommands { get; set; } = new List<RepoCommandRequest>();
        public List<RepoCommandRequest> AfterLookup { get; set; } = new List<RepoCommandRequest>();

        public List<FieldFilterInfo> Filters { get; set; } = new List<FieldFilterInfo>();

        /// <summary>
        /// Fill in CorrectedDataRequest reads Orderings and Columns directly, so the constructor
        /// must create them.
        /// </summary>
        public DataRequest()
        {
            Columns = new List<string>();
            Orderings = new List<OrderingInfo>();
        }

        public string LinqClause { get; set; }

        /// <summary>
        /// Makes a deep copy by serializing to JSON and back. Only the state that Newtonsoft.Json
        /// writes and reads carries over, and the copy gets its own new lists.
        /// </summary>
        public DataRequest Clone()
        {
            return JsonConvert.DeserializeObject<DataRequest>(JsonConvert.SerializeObject(this));
        }

        //to allow anyone engage with data requests *Caution* this could expose the application data.
        public bool AllowUnauthorizedAccess { get; set; }
        /// <summary>
        /// A flag stored next to AllowUnauthorizedAccess; nothing in this class enforces it.
        /// </summary>
        public bool AdminOnly { get; set; }
    }
}
