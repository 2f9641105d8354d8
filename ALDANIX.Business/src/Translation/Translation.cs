/*
 * EntityRecord for one translated string, identified by language, namespace and translation key.
 * The four-argument constructor fills these fields and sets the inherited Key from GenerateKey, so
 * the same triple always produces the same key.
 */
using ALDANIX.Business.Entity;

namespace ALDANIX.Business.Translation
{
    public class Translation : EntityRecord
    {
        private string _langKey = "";
        public string LangKey
        {
            get
            {
                return _langKey;
            }
            set
            {
                // Stores the value upper-cased, or "" for null, so LangKey is never null.
                if (value != null)
                {
                    _langKey = value.ToUpper();
                } else
                {
                    _langKey = string.Empty;
                }
            }
        }
        public string NameSpaceKey { get; set; } = "";
        public string TranslationValue { get; set; } = "";
        public string TranslationKey { get; set; } = "";

        public Translation()
        {
        }

        public Translation(string langKey, string nameSpaceKey, string translationKey, string value)
        {
            LangKey = langKey;
            NameSpaceKey = nameSpaceKey;
            TranslationValue = value;
            TranslationKey = translationKey;
            // Passes the normalized LangKey rather than the raw argument, so a null langKey
            // becomes "" here instead of throwing inside GenerateKey.
            Key = GenerateKey(LangKey, NameSpaceKey, TranslationKey);
        }

        public static string GenerateKey(string langKey, string nameSpaceKey, string translationKey)
        {
            // Example: ("en", "Common", "Save") hashes "EN-Common-Save". Only the language part is
            // upper-cased before hashing, so "save" gives a different key. The GUID text is then
            // upper-cased, and a null langKey throws here.
            return KeyGeneratorHelper.GetKey(langKey.ToUpper() + "-" + nameSpaceKey + "-" + translationKey).ToUpper();
        }
    }
}
