using System.Collections.Generic;
using ALDANIX.Business.Responses;
using Newtonsoft.Json.Linq;

namespace ALDANIX.Business.Request
{
    /* Data In Data Out for Command, depending on if it is set to Export or not */
    public class RepoCommandRequest
    {
        public string Repo { get; set; }
        public string CommandName { get; set; }
        public UserInfo CurrentUser { get; set; }
        public Dictionary<string, string> Args { get; set; }
        public int PageLimit { get; set; } = 100;
        public IEnumerable<object> Data { get; set; }

        /// <summary>
        /// When true, the command runs during export and adds its output to Finals page by page.
        /// </summary>
        public bool WorksOnExport { get; set; }
        public int PageNumber { get; set; }
        public DataResults Finals { get; set; }
    }
}
