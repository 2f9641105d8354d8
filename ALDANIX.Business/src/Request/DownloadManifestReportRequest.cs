namespace ALDANIX.Business.Request
{
    using System.Collections.Generic;
    using ALDANIX.Business.DataRequest;
    using MediatR;

    /// <summary>
    /// MediatR request returning a manifest report as bytes, built from DataObjects or DataRequest.
    /// </summary>
    public class DownloadManifestReportRequest : IRequest<byte[]>
    {
        /// <summary>
        /// Gets or sets the client code.
        /// </summary>
        /// <value>
        /// The client code.
        /// </value>
        public string ClientCode { get; set; }

        /// <summary>
        /// Gets or sets the template.
        /// </summary>
        /// <value>
        /// The template.
        /// </value>
        public string Template { get; set; }

        /// <summary>
        /// When true, page numbers are stamped onto the produced report.
        /// </summary>
        public bool SetPageNumbers { get; set; }

        public List<object> DataObjects { get; set; } = new List<object>();
        public DataRequest DataRequest { get; set; }
    }
}
