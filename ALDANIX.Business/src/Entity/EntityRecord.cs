using System;
using System.Collections.Generic;
using System.Linq;
using ALDANIX.Business.Encryption;
using Newtonsoft.Json.Linq;

namespace ALDANIX.Business.Entity
{
    /// <summary>
    /// Base POCO class for definition of Entity records
    /// </summary>
    public class EntityRecord
    {
        public string ClientKey
        {
            get
            {
                return LimsKey;
            }
            set
            {
                SetLimsKey(value);
            }
        }
        

        /// <summary>
        /// Unique id field
        /// </summary>
        public Guid Id { get; set; }
        public string EntityRecordType { get {
                return GetType().ToString();
            }    }

        /// <summary>
        /// Stpres building Semantic version
        /// </summary>
        public string CoreVersion { get; set; }

        /// <summary>
        /// For native applications set this flag to prevent unwanted item downloads from server
        /// </summary>
        public bool NeedsReSynced { get; set; }
        /// <summary>
        /// For things like MultiSheets form client there could be multiple uploads coming
        /// so this can be used to synchronize updates in backend handlers
        /// </summary>
        public string ModelKey { get; set; }

        private string _key = string.Empty;
        /// <summary>
        /// **Public unique item ID field
        /// </summary>
        public string Key
        {
            get { return _key; }
            set
            {
                // Key is stored upper case, and null is turned into an empty string.
                if (value != null)
                {
                    _key = value?.ToUpper();
                }
                else
                {
                    _key = string.Empty;
                }
            }
        }
        /// <summary>
        /// Stamp of creation date without time
        /// </summary>
        public DateTime HotDate
        {
            // Drops the time of day by formatting Stamp as a short date and parsing it back.
            get { return Convert.ToDateTime(Stamp.ToShortDateString()); }
        }

        public DateTime Stamp { get; set; } = DateTime.UtcNow;

        public DateTime CreationDate { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Key used for integration with LIMS systems
        /// </summary>
        public string LimsKey
        {
            get { return systemgeneratedlimsKey; }
            private set
            {
                systemgeneratedlimsKey = value?.ToLower();
            }
        }

        /// <summary>
        /// Writing this directly skips the lowercasing that the LimsKey setter applies.
        /// </summary>
        public string systemgeneratedlimsKey { get; set;} = ""

;        /// <summary>
        /// User who created this object it is set by the server
        /// </summary>
        public string CreatedByKey { get; set; }

        public string CreatedByName { get; set; }


        /// <summary>
        /// Accessor for LimsKey field represents and manages collection of ids for multiple LIMS systems
        /// </summary>
        public Dictionary<string, string> KeysAsDictionary
        {
            get
            {
                var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                if (!string.IsNullOrEmpty(LimsKey))
                {
                    // Entries have the form <name|id> and are separated by '*'. For example,
                    // "<a|1>*<b|2>" gives {a: 1, b: 2}. Entries without '|' are skipped, and only
                    // the text before a second '|' is kept as the value.
                    LimsKey.Split(spliter).ToList().ForEach(x =>
                    {
                        var xx = x.Split('|');
                        if (xx.Count() > 1)
                        {
                            var key = xx[0].Replace("<", "");
                            var val = xx[1].Replace(">", "");
                            // Add throws when two entries share a name, and names are compared
                            // ignoring case.
                            result.Add(key, val);
                        }
                    });
                }
                return result;
            }
        }

        /// <summary>
        /// Prefix for categories
        /// </summary>
        public virtual string Prefix { get; set; }
        private string _keyEncoded = string.Empty;
        /// <summary>
        /// Encoded representation of Key property 
        /// </summary>
        public string KeyEncoded
        {
            get
            {
                // The encoding is cached on first read. A later change to Key does not replace a
                // non-empty cached value.
                if (string.IsNullOrEmpty(_keyEncoded) && !string.IsNullOrEmpty(Key))
                {
                    _keyEncoded = TK5Cryptography.EncodeString(Key);
                }
                return _keyEncoded;
            }
            set
            {
                _keyEncoded = value;
            }
        }

        /// <summary>
        /// Field to build and keep updating comments for the entity
        /// currently used specific cases bu not fully implemented
        /// </summary>
        public int CommentsCount { get; set; }

        public string BatchKey { get; set; } = string.Empty;
        /// <summary>
        /// Flag indicating if object contains Errors
        /// </summary>
        public bool HasErrors { get; set; }

        /// <summary>
        /// Collection of error messages attached to this entity, made from validation errors or any
        /// other type of error intercepted by Aural during processing
        /// </summary>
        public List<string> Errors { get; set; }

        /// <summary>
        /// Clear all errors on the entity record, will clear any error associated with entity Errors
        /// property
        /// </summary>
        public void ClearErrors()
        {
            HasErrors = false;
            // Errors may be null, because nothing here creates the list.
            if (Errors != null)
            {
                Errors.Clear();
            }
        }
        /// <summary>
        /// Deprecated - used to be used for categorization
        /// </summary>
        public string Tag { get; set; }
        char spliter
        {
            get
            {
                return '*';
            }
        }


        public void SetLimsKey(string fullKey)
        {
            LimsKey = fullKey;
        }

        /// <summary>
        /// Returns entity key associated with the certain client
        /// </summary>
        /// <param name="clientName"></param>
        /// <returns></returns>
        public string GetKey(string clientName)
        {
            // Both clientName and LimsKey must be non-null. Matching ignores case, and the
            // returned id is always lower case.
            var prefix = "<" + clientName.ToLower() + "|";
            var lKeyStr = LimsKey.ToLower();
            if (!lKeyStr.Contains(prefix))
            {
                return "";
            }
            // The Contains test alone also matches the prefix inside an id, so the entry must
            // start with the prefix.
            var lKeyKVP = lKeyStr.Split(spliter).ToList().FirstOrDefault(x => x.StartsWith(prefix));
            if (lKeyKVP == null)
            {
                return "";
            }
            var xx = lKeyKVP.Split('|');
            return xx[1].Replace(">", "");
        }

        /// <summary>
        /// Adds or updates a key association for client using the following format
        /// <someP|SomeIDHerer> for source system name
        /// </summary>
        /// <param name="clientName"></param>
        /// <param name="key"></param>
        public void UpsertKey(string clientName, string key)
        {
            // A null or empty key leaves LimsKey unchanged, so this call can never remove an
            // association.
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            var prefix = "<" + clientName.ToLower() + "|";
            var currLimsKey = LimsKey.ToLower();

            var newKeyStatement = prefix + key.ToLower() + ">";
            var keysArr = currLimsKey.Split(spliter).ToList();
            // Dropping empty segments stops a leading, trailing or doubled '*' from surviving the
            // join.
            while (keysArr.Contains(""))
            {
                keysArr.Remove("");
            }

            // Replacing in place keeps the other entries in their order. With LimsKey "<a|1>",
            // UpsertKey("B", "X2") gives "<a|1>*<b|x2>".
            if (currLimsKey.Contains(prefix))
            {
                var outOfDatekeyStatement = keysArr.FirstOrDefault(x => x.StartsWith(prefix));
                var keyIndx = keysArr.IndexOf(outOfDatekeyStatement);
                keysArr[keyIndx] = newKeyStatement;
            }
            else
            {
                keysArr.Add(newKeyStatement);
            }
            LimsKey = string.Join(spliter.ToString(), keysArr.ToArray());
        }


        [NoJournal]
        public bool HasPendingUpdate { get; set; }

        /// <summary>
        /// Flag is object has either been updated or never synchronized.
        /// </summary>
        public bool IsDirty { get; set; } = true;

        /// <summary>
        /// Generic method to copy entity properties
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Copy<T>() where T: EntityRecord
        {
            // Json.NET does not write to LimsKey's private setter. The copy gets that value
            // through ClientKey and systemgeneratedlimsKey instead. Read-only properties are not
            // carried over.
            return JObject.FromObject(this).ToObject<T>();
        }
    }
}
