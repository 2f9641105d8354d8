/*
 * Carries uploaded files and a language name for a translations import.
 */
namespace ALDANIX.Business.Request
{
    public class ImportTranslationsXLSXRequest
    {
        public string language { get; set; }
        public object[] Files { get; set; }
    }
}
