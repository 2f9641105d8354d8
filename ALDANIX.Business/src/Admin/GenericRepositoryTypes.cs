/*
 * Maps keys, compared without regard to case, to repository types; Get returns null for an
 * unregistered key.
 */
using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Admin
{
    public class GenericRepositoryTypes
    {
        public Dictionary<string, Type> RepoTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public void Add(string key, Type repoType)
        {
            // A key already present, even in different case, makes Dictionary.Add throw
            // ArgumentException.
            RepoTypes.Add(key, repoType);
        }

        public Type Get(string key)
        {
            if (!RepoTypes.ContainsKey(key)) return null; else return RepoTypes[key];
        }
    }
}
