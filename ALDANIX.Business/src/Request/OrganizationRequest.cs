/*
 * Organization name, phone, fax and address fields. Marked obsolete in favor of UserInfo, so each
 * use raises a compiler warning.
 */
using System;
using Newtonsoft.Json.Linq;

namespace ALDANIX.Business.Request
{
    [Obsolete("Was replaced by UserInfo usage instead")]
    public class OrganizationRequest
    {
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string Fax { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string State { get; set; }
        public string County { get; set; }
        public string Zip { get; set; }
    }
}
