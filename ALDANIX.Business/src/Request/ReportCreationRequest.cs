/*
 * A MediatR request for creating one report and returning its ReportInfo; it carries the starting
 * info, client code, template, reporting settings, keys and one data object.
 */
using MediatR;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Settings;

namespace ALDANIX.Business.Request
{
    public class ReportCreationRequest : IRequest<ReportInfo>
    {
        public ReportInfo Info { get; set; }
        public string ClientCode { get; set; }
        public string Template { get; set; }
        public ReportingSettings Settings { get; set; }
        public Dictionary<string, string> Keys { get; set; }
        public object DataObject { get; set; }
    }
}
