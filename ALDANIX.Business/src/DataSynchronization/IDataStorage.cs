using System.Collections.Generic;

namespace ALDANIX.Business.DataSynchronization
{
    /// <summary>Defines a data storage used by synchronization</summary>
    public interface IDataStorage
    {
        /// <summary>Loads all data</summary>
        List<T> LoadAllData<T>(string entityName, int fileNumber = 0);

        void AddOrUpdate(string entityName, object item);

        void Delete(string entityName, object item);

        /// <summary>
        /// FileNumber defaults to 0, the same default as LoadAllData's fileNumber.
        /// </summary>
        void DumpToFile<T>(string entityName, List<T> contents, int FileNumber = 0);
    }
}
