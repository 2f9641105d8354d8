/*
 * A MediatR request returning a string for downloading a set of reports with shared settings,
 * keys, client code and a base file name.
 */
using System.Collections.Generic;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Settings;
using MediatR;

namespace ALDANIX.Business.Request
{
    public class ReportDownloadRequest : IRequest<string>
    {
        public List<ReportInfo> Reports { get; set; } = new List<ReportInfo>();
        public ReportingSettings Settings { get; set; }
        public Dictionary<string, string> Keys { get; set; }
        public string ClientCode { get; set; }

        public string FileNameBase { get; set; }

        /// <summary>
        /// Builds a request from the given parts and leaves FileNameBase null. Passing null for
        /// reports replaces the default empty list with null, and a passed list is stored as is,
        /// not copied, so later changes to it show through.
        /// </summary>
        public static ReportDownloadRequest Load(List<ReportInfo> reports, ReportingSettings settings, string clientCode, Dictionary<string, string> keys)
        {
            return new ReportDownloadRequest
                       {
                           ClientCode = clientCode,
                           Keys = keys,
                           Reports = reports,
                           Settings = settings
                       };
        }
    }
}
