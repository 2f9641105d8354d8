using System.Collections.Generic;
using System.Linq;
using ALDANIX.Business.Entity;
using ALDANIX.Business.Settings;
using ALDANIX.Repository.quaroMex.DatabaseDrivers;

namespace ALDANIX.Repository.quaroMex
{
    /// <summary>
    /// Reads and writes a repository's store through LiteDbDriver under Settings; each call closes
    /// the store again, since the driver holds the file exclusively while open.
    /// </summary>
    public static class xDataStorage
    {
        public static CoreSettings Settings { get; set; }

        public static string GetRepositoryStorageFilePath(string repo)
        {
            return new LiteDbDriver<EntityRecord>(repo, Settings).StorageFilePath;
        }

        public static IEnumerable<T> GetAll<T>(string repo) where T : EntityRecord
        {
            var driver = new LiteDbDriver<T>(repo, Settings);
            try
            {
                return driver.GetAll().ToList();
            }
            finally
            {
                driver.CloseDB();
            }
        }

        public static bool Upsert<T>(string repo, T item) where T : EntityRecord
        {
            var driver = new LiteDbDriver<T>(repo, Settings);
            try
            {
                return driver.Upsert(item);
            }
            finally
            {
                driver.CloseDB();
            }
        }
    }
}
