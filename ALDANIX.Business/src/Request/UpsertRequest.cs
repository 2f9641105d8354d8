/*
 * Carries an item to insert or update in a named repository, with its user and a journal flag;
 * UpsertResponse reports the key, action taken, success, error text and resulting item.
 */
using System;
using Newtonsoft.Json.Linq;

namespace ALDANIX.Business.Request
{
    public class UpsertRequest
    {
        public string RepositoryName { get; set; }


        /// <summary>
        /// EntityName reads and writes RepositoryName, so both names always hold the same value.
        /// </summary>
        [Obsolete("Please use RepositoryName instead", false)]
        public string EntityName { get => RepositoryName; set => RepositoryName = value; }

        /// <summary>
        /// The getter returns null when Item is null; the setter parses the text with
        /// JObject.Parse, which throws if it is not a JSON object.
        /// </summary>
        [Obsolete("Please use the Item Property Instead.")]
        public string JsonObjectString { get => Item?.ToString(); set => Item = JObject.Parse(value); }

        public JObject Item { get; set; }

        public UserInfo User { get; set; }

        public bool RecordJournal { get; set; } = true;
    }


    public class UpsertResponse
    {
        public string RepositoryName { get; set; }
        public string Key { get; set; }
        public string Action { get; set; }
        public bool Successful { get; set; }
        public string ErrorMessage { get; set; }
        public JObject Item { get; set; }
    }
}
