using System.Collections.Generic;
using ALDANIX.Business.DataRequest;

namespace ALDANIX.Business.Request
{
    /// <summary>Represents a request to get data</summary>
    public class DataRequest
    {
        public string Key { get; set; } 
        public string RepoName { get; set; }
        public string JoinRepo { get; set; }
        public List<string> Columns{ get; set; }
        public string WhereClause { get; set; }
        public List<OrderingInfo> Orderings { get; set; }
        public string DesignName { get; set; }
        public string Description { get; set; }
        public List<string> GroupBy { get; set; } = new List<string>();
        public List<RepoCommandRequest> FinalCommands{ get; set; } = new List<RepoCommandRequest>() ;

        public List<RepoCommandRequest> AfterLookup{ get; set; } = new List<RepoCommandRequest>() ;

        //Set up constructors such that all instances are created with List<T> init to new list:
        public DataRequest()
        {
            Columns = new List<string>();
            Orderings = new List<OrderingInfo>();
        }
    }
}
