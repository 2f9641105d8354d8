/*
 * EntityRecord pairing a namespace key with a language code. The empty constructor leaves both
 * null; the other sets both from its arguments.
 */
using ALDANIX.Business.Entity;

namespace ALDANIX.Business.Translation
{
    public class NameSpace : EntityRecord
    {
        public string Lang { get; set; }
        public string NamespaceKey { get; set; }

        public NameSpace()
        {
        }

        public NameSpace(string key, string lang)
        {
            NamespaceKey = key;
            Lang = lang;
        }
    }
}
