/*
 * A MediatR request for importing the Excel file at FilePath against a template, returning its
 * rows as name-to-value dictionaries.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using MediatR;
using ALDANIX.Business.Interfaces;

namespace ALDANIX.Business.Request
{
    public class ImportExcelFileRequest : IRequest<List<Dictionary<string, object>>>
    {
        public string TemplateKey { get; set; }

        public string FilePath { get; set; }

        public IEntityManager Manager { get; set; }

        /// <summary>
        /// Read from Manager on each access; Manager must be set first.
        /// </summary>
        public string LocalUserTime => Manager.UserLocalTime;

        public UserInfo User => Manager.CurrentUser;
    }
}
