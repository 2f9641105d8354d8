/*
 * Describes a form's data model, storing its field definitions as one JSON string along with
 * owner, status and tags. FieldsAsDictionary parses that string into ModelFieldInfo entries keyed
 * by string.
 */
using ALDANIX.Business.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ALDANIX.Business.Entity
{
    [DebuggerDisplay("Entity: {Entity} - Name: {Name}")]
    public class FormModelInfo
    {
        public string Key { get; set; }
        public string ClientCode { get; set; }
        public string Entity { get; set; }
        public string Fields { get; set; }
        public DateTime LastModified { get; set; }
        public string ByUserKey { get; set; }
        public string ByUserFullName { get; set; }
        public PortalStatus Status { get; set; }
        public object SubmissionConditions { get; set; }
        public string Name { get; set; }
        public List<string> TagList { get; set; } = new List<string>();
        public bool AllowUnauthorizedAccess { get; set; }
        /// <summary>
        /// For client side model to be running by angular
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, ModelFieldInfo> FieldsAsDictionary()
        {
            // Parses anew on each call, so edits to the returned dictionary are not written back
            // to Fields.
            return JSON.Deserialize<Dictionary<string, ModelFieldInfo>>(this.Fields);
        }
    }
}
