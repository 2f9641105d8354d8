using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Admin
{
    /// <summary>Holds key-value pairs for entity types</summary>
    public class EntityTypes
    {
        /// <summary>Used to hold entity types</summary>
        public Dictionary<string, string> RepoTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Add a repotype to cache</summary>
        /// <param name="key">Key for the dictionary</param>
        /// <param name="repoType">Type of repository</param>
        public void Add(string key, Type repoType)
        {
            // Dictionary.Add throws on a duplicate key, and keys compare case-insensitively, so
            // "Sample" and "sample" collide. A null repoType throws. The assembly-qualified name
            // is stored so the type can be resolved by name later.
            RepoTypes.Add(key, repoType.AssemblyQualifiedName);
        }

        /// <summary>Get a repository</summary>
        /// <param name="key">Key for the repository</param>
        /// <returns>Type name</returns>
        public string Get(string key)
        {
            // A missing key returns null instead of throwing. The lookup ignores case, and a null
            // key throws.
            if (!RepoTypes.ContainsKey(key)) return null;
            return RepoTypes[key];
        }
    }

    /// <summary>Holds object of sync info</summary>
    public class SyncInfo
    {
        public string SyncKey { get; set; }
        public string EntityLimsKey { get; set; }
        public string EntityName { get; set; }
        public string FileName { get; set; }
        public object InfoObject { get; set; }
        
        [Obsolete("Please use the InfoObject property to send object over.")]
        public string ItemJsonString { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// Defaults to local time at construction, not UTC.
        /// </summary>
        public DateTime Stamp { get; set; } = DateTime.Now;
        public string AttachmentFileName { get; set; }
        public string AttachmentType { get; set; }
        public byte[] AttachmentFileBytes { get; set; }
        public string AttachmentClientPath { get; set; }
        public Dictionary<string, object> UpdatedValues { get; set; }
    }
}
