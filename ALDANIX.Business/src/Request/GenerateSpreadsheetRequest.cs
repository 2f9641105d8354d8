/*
 * A MediatR request returning spreadsheet bytes for a template key and a form model key.
 */
using System;
using Newtonsoft.Json.Linq;
using MediatR;
using ALDANIX.Business.Interfaces;

namespace ALDANIX.Business.Request
{
    public class GenerateSpreadsheetRequest : IRequest<Byte[]>
    {
        public string TemplateKey { get; set; }

        public string FormModelKey { get; set; }

        public IEntityManager Manager { get; set; }

        /// <summary>
        /// Read through Manager on each access, so Manager must be set first or this and User throw
        /// NullReferenceException.
        /// </summary>
        public string LocalUserTime => Manager.UserLocalTime;

        public UserInfo User => Manager.CurrentUser;
    }
}
