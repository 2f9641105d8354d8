/*
 * Keeps a case-insensitive map from keys to assembly-qualified type names, filled by Add and read
 * back by Get.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Admin
{
    public class RepositoryListing
    {
        /// <summary>
        /// The OrdinalIgnoreCase comparer makes "Patient" and "PATIENT" the same key, so after
        /// Add("Patient", t) a Get("PATIENT") returns t's name.
        /// </summary>
        public Dictionary<string, string> RepoTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void Add(string key, Type repoType)
        {
            // Dictionary.Add throws on a key already present in any casing, and a null repoType
            // throws before anything is stored.
            RepoTypes.Add(key, repoType.AssemblyQualifiedName);
        }
        public string Get(string key)
        {
            // A missing key yields null rather than an exception, though a null key still throws
            // from ContainsKey.
            if(!RepoTypes.ContainsKey(key))
            {
                return null;
            }
            return RepoTypes[key];
        }
    }
}
