using System.Collections.Generic;
using ALDANIX.Business.Request;

namespace ALDANIX.Business.DataRequest
{
    /// <summary>
    /// This class is just as a container for your data request
    /// </summary>
    public class BatchRequestInfo
    {
        /// <summary>
        /// A unique key to identify this this request after it's been excuted
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// The esntity type there this request is for.
        /// </summary>
        public string EntityName { get; set; }
        /// <summary>
        /// Free text shown alongside the batch; nothing here reads it.
        /// </summary>
        public string Description { get; set; }


        /// <summary>
        /// The request for one item one your main section (for example the resit of data order CurrentSample)
        /// </summary>
        public List<SectionInfo> MainSection { get; set; } = new List<SectionInfo>();
        /// <summary>
        /// The requst for row by using RepoRequest
        /// </summary>
        public List<SectionInfo> ListSection { get; set; } = new List<SectionInfo>();
        /// <summary>
        /// Sections that feed charts, kept apart from the main and list sections.
        /// </summary>
        public List<SectionInfo> Charts { get; set; } = new List<SectionInfo>();


    }
}
