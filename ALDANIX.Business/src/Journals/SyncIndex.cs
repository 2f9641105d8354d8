using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ALDANIX.Business.Journals
{
    /// <summary>
    /// Identifies one sync item and builds its file names; Keys compares names ignoring case.
    /// </summary>
    public class SyncIndex
    {
        #region Synchronizer Interface

        /// <summary>
        /// File name for a sync item, e.g. Priority 5, SyncFrom "A", entity "B", action "Create",
        /// key "K1" gives "005-A-B.Create.K1".
        /// </summary>
        public string Title
        {
            get
            {
                var key = GetStartKey();
                // Takes out characters Windows forbids in file names, so the title can be used as
                // a path.
                key = MakeStringFileFriendly(key);

                // With no usable key a fresh GUID is used, so the title changes on every read.
                if (String.IsNullOrEmpty(key))
                    key = Guid.NewGuid().ToString();

                return $"{Priority:000}-{SyncFrom}-{ALDANIXEntityName}.{CrudAction}.{key}";
            }
        }

        /// <summary>
        /// Gets the journal title. Journals will not have a CRUD action listed because it is irrelevant.
        /// </summary>
        /// <value>
        /// The journal title.
        /// </value>
        public string JournalTitle
        {
            get
            {
                var key = GetStartKey();
                key = MakeStringFileFriendly(key);

                if (String.IsNullOrEmpty(key))
                    key = "Unknown " + Guid.NewGuid();

                return $"{Priority:000}-{SyncFrom}-{ALDANIXEntityName}.{key}";
            }
        }

        /// <summary>
        /// Makes the string file friendly. Removes any character from the path that contains the windows restricted characters.
        /// </summary>
        /// <param name="str">The string you wish to make Windows File System Friendly.</param>
        /// <returns></returns>
        private string MakeStringFileFriendly(string str)
        {
            // Throws on null input, but GetStartKey returns empty rather than null for a missing
            // key.
            foreach (var c in Path.GetInvalidFileNameChars())
                str = str.Replace(c.ToString(), string.Empty);

            return str;
        }

        #endregion



        #region Object Properties

        public DateTime Stamp { get; set; } = DateTime.UtcNow;
        public string SyncFrom { get; set; }
        public string SyncTo { get; set; }
        public string ClientSyncId { get; set; }
        /// <summary>
        /// Three-digit prefix in the titles; sorting by name orders by priority, but values over
        /// 999 break the width.
        /// </summary>
        public int Priority { get; set; } = 200;

        public int SyncAttempts { get; set; }
        public string ALDANIXEntityName { get; set; }

        public Dictionary<string, string> Keys { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        [Obsolete("Please use the Keys Property instead.", false)]
        public string EntityKey
        {
            // Reads the key stored under SyncFrom's name; empty when SyncFrom is unset.
            get => SyncFrom == null ? string.Empty : GetKey(SyncFrom);
            set
            {
                if (value == null) return;
                if (SyncFrom == null) return;
                SetKey(SyncFrom, value);
            }
        }

        public string CrudAction { get; set; }
        public string LastError { get; set; }
        public string SyncFilePath { get; set; }

        /// <summary>
        /// Gets the first key in our key list that's case insensitively matching our passed name.
        /// </summary>
        /// <param name="name">The key name we are seeking.</param>
        /// <returns></returns>
        public string GetKey(string name)
        {
            if (Keys == null)
                return string.Empty;

            // When Keys was replaced by a case-sensitive dictionary, the match becomes
            // case-sensitive too.
            if (Keys.ContainsKey(name))
                return Keys[name];

            return string.Empty;
        }

        /// <summary>
        /// Gets the starting key.
        /// </summary>
        /// <returns></returns>
        public string GetStartKey()
        {
            // The "ALDANIX" key comes first; otherwise the first entry is used, and a Dictionary does
            // not promise order.
            var starting = GetKey("ALDANIX");

            if (string.IsNullOrEmpty(starting))
            {
                if (Keys == null) return "";
                if (Keys.Count < 1) return "";
                return Keys.FirstOrDefault().Value;
            }

            return starting;
        }

        public void SetKey(string name, string value)
        {
            // Empty or null values are dropped, so an existing key is never cleared through this
            // method.
            if (String.IsNullOrEmpty(value))
                return;

            if (Keys == null)
                Keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (Keys.ContainsKey(name))
                Keys[name] = value;
            else
                Keys.Add(name, value);
        }

        #endregion
    }
}
