/*
 * EntityRecord holding a namespace's original key and its translated names in a string dictionary.
 * Both constructors create an empty dictionary, so Translations is not null after construction;
 * only OriginalKey can be.
 */
using ALDANIX.Business.Entity;
using System.Collections.Generic;

namespace ALDANIX.Business.Translation
{
    public class NamespaceTranslatedName : EntityRecord
    {
        public string OriginalKey { get; set; }
        public Dictionary<string, string> Translations { get; set; }

        public NamespaceTranslatedName()
        {
            Translations = new Dictionary<string, string>();
        }

        public NamespaceTranslatedName(string key)
        {
            OriginalKey = key;
            Translations = new Dictionary<string, string>();
        }
    }
}
