namespace ALDANIX.Business.Request
{
    using System;
    using System.Collections.Generic;
    using MediatR;

    /// <summary>
    /// MediatR request returning the summary report bytes; DataObjects starts empty, not null.
    /// </summary>
    public class DownloadSummaryReportRequest : IRequest<Byte[]>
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

        public List<object> DataObjects { get; set; } = new List<object>();
    }
}
