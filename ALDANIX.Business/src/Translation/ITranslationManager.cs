/*
 * Manages languages and their translations, grouped by namespace. It can add, update and delete
 * languages and keyed translations, read namespaces, and move translations in and out as JSON or
 * as a spreadsheet byte array. Most calls are asynchronous; GetLanguageList, GetNamespaces,
 * GetTranslationByKey and CreateExportSpreadsheet are synchronous.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Journals;
using Newtonsoft.Json.Linq;

namespace ALDANIX.Business.Translation
{
    public interface ITranslationManager
    {
        IEnumerable<Language> GetLanguageList();

        Task DeleteLanguage(string key);

        Task AddOrUpdateLanguage(string code, string name);

        Task UpdateLanguage(LangDto lang, string key);

        Task AddTranslationWithNamespaceTranslation(string langKey, string namespaceKey, Dictionary<string, string> val);

        Task AddOrUpdateNamespaceTranslatedName(string lang, string namespaceKey, string translationValue = null);

        Task AddOrUpdateTranslationInNamespace(string langKey, string namespaceKey, Dictionary<string, string> val);

        Task AddTranslationInNamespace(string langKey, string namespaceKey, Dictionary<string, string> val);

        JObject GetNamespaces(string lang, string ns);

        Task<JObject> GetNamespaceTranslations();

        Task<JObject> ExportTranslations();

        Task ImportTranslations(JObject obj);

        Task DeleteTranslation(string langKey, string namespaceKey, string key);

        /// <summary>
        /// The namespace defaults to "default" when a caller gives only the language and key.
        /// </summary>
        Translation GetTranslationByKey(string langKey, string key, string namespaceKey = "default");

        Task<Language> GetLanguageByKey(string key);
        Task<List<(string translationKey, string translationValue)>> GetTranslationsByLanguage(string langKey);
        /// <summary>
        /// Takes key-value pairs like those returned by GetTranslationsByLanguage and returns the
        /// file as raw bytes.
        /// </summary>
        byte[] CreateExportSpreadsheet(string lang, List<(string key, string value)> data);
    }
}
