/*
 * Contract for storage drivers: an update check, a model refresh, storage paths, and a first JSON
 * object.
 */
using Newtonsoft.Json.Linq;

namespace ALDANIX.Repository.quaroMex.DatabaseDrivers
{
    interface IUpdate
    {
        bool NeedsUpdated();
        string RefreshModels();
        string StorageFilePath { get; }
        string StorageLocation { get; }
        JObject First { get; }
    }
}
