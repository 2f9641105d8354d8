/*
 * Describes a synchronization query: the source, paging, search, ordering, filters, grouping,
 * columns and joins, with a nested request for details. Page and RepoName are aliases that read
 * and write PageNumber and Source.
 */
using System;
using System.Collections.Generic;

namespace ALDANIX.Business.DataSynchronization
{
    public sealed class DataRequest
    {

        public string GlobalSearchValue { get; set; }
        /// <summary>
        /// Page shares its storage with PageNumber, which starts at 1.
        /// </summary>
        public int Page { get => this.PageNumber; set=>this.PageNumber = value; }
        public string Source { get; set; }


        [Obsolete("Use Source property instead. ")]
        public string RepoName { get => this.Source; 
            set => this.Source = value;
        }
        public string GridViewKey { get; set; }
        public DataRequest DetailsDataRequest { get; set; }

        public bool UseAllData { get; set; }


        /// <summary>
        /// Starts at -1, unlike the filter-based request, which defaults to 50.
        /// </summary>
        public int NumberPerPage { get; set; } = -1;

        public List<DataOrdering> Ordering { get; set; } = new List<DataOrdering>();
        public List<DataFilter> Filters { get; set; } = new List<DataFilter>();

        public List<string> GroupBy { get; set; } = new List<string>();



        public List<string> Columns { get; set; } = new List<string>();

        public List<string> DataOnlyFields { get; set; } = new List<string>();

        /// <summary>
        /// Creates a request with only Source and Filters set, and the given filter list replaces
        /// the default empty one.
        /// </summary>
        public static DataRequest Create(string sourceName, List<DataFilter> filters)
        {
            return new DataRequest { Source = sourceName, Filters = filters };
        }



        public List<DataJoin> Joins { get; set; } = new List<DataJoin>();

        public int PageNumber { get; set; } = 1;



    }
    /// <summary>
    /// Joins Source to the request, matching JoinField to SourceField, under an optional alias.
    /// </summary>
    public class DataJoin
    {
        public string? Alais { get; set; }
        public string? Source { get; set; }
        public string? JoinField { get; set; }
        public string? SourceField { get; set; }
    }
}
