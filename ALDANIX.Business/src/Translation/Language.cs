/*
 * EntityRecord subtype that adds a language name and an original key.
 */
using ALDANIX.Business.Entity;

namespace ALDANIX.Business.Translation
{
    public class Language : EntityRecord
    {
        public string Name { get; set; }
        public string OriginalKey { get; set; }
    }
}
