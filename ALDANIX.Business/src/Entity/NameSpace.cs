/*
 * Data shapes for translations grouped by namespace and language. A NameSpace record owns a list
 * of Translation items, and each item carries its own language, namespace and key.
 * NamespaceTranslatedName pairs a name with a dictionary of translations.
 */
using System.Collections.Generic;

namespace ALDANIX.Business.Entity
{
    public class NameSpace : EntityRecord
    {
        public List<Translation> Translations { get; set; }

        public string Lang { get; set; }
        public string NamespaceKey { get; set; }

        /// <summary>
        /// Starts with an empty list, so translations can be added without a null check.
        /// </summary>
        public NameSpace()
        {
            Translations = new List<Translation>();
        }

        public NameSpace(string key, string lang) : this()
        {
            NamespaceKey = key;
            Lang = lang;
        }
    }
    public class Translation
    {
        public string LangKey { get; set; }
        public string NamespaceKey { get; set; }
        public string Value { get; set; }
        public string Key { get; set; }

        public Translation()
        {
        }

        /// <summary>
        /// Arguments come in the order language, namespace, value, then key, with the key last.
        /// </summary>
        public Translation(string langKey, string namespaceKey, string value, string translationKey)
        {
            LangKey = langKey;
            NamespaceKey = namespaceKey;
            Value = value;
            Key = translationKey;
        }
    }
    public class NamespaceTranslatedName : EntityRecord
    {
        public string LangKey { get; set; }
        public string NamespaceKey { get; set; }
        public string Name { get; set; }
        public Dictionary<string, string> Translations { get; set; }

        public NamespaceTranslatedName()
        {
            Translations = new Dictionary<string, string>();
        }

    }
}
