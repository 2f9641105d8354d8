/*
 * Links a repository item's Key to the client's key for that item, with a journal file path.
 */
namespace ALDANIX.Business.DataSynchronization
{
    public class RepositoryItemKeyInfo
    {
        public string RepoName { get; set; }
        public string ClientName { get; set; }
        public string Key { get; set; }
        public string ClientKey { get; set; }
        /// <summary>
        /// Built on every read, so with RepoName "Orders" and Key "42" it returns
        /// "000-Orders-SetClientKey-42".
        /// </summary>
        public string Title { get => "000-" + RepoName + "-SetClientKey-" + Key; }
        public string JournalFilePath { get; set; }
    }
}
