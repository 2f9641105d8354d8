/*
 * Storage contract for records of one EntityRecord type, with key-based get, upsert and delete,
 * filter and predicate queries, index management, and data file and version upkeep. Records can be
 * looked up by key, by client key, by a LINQ expression, or by a list of FieldFilterInfo, which
 * Count, Query and QueryData all accept. RebuildDataFile reports through the given ILogger and
 * returns a string. The database refresh and disconnect calls are asynchronous.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using ALDANIX.Business.DataRequest;
using ALDANIX.Business.Responses;
using Newtonsoft.Json.Linq;
using ALDANIX.Business.Entity;
using System.Threading.Tasks;

namespace ALDANIX.Business.Interfaces
{
    public interface IDataDriver<T> where T : EntityRecord
    {
        string CoreVersion { get; }
        JObject First { get; }
        string RepositoryName { get; }
        string StorageFilePath { get; }
        string StorageLocation { get; }
        Dictionary<string, string> KEYS { get; }

        void AddIndex(string field, bool isUnique);

        void CloseDB();

        int Count(List<FieldFilterInfo> filters = null);

        int Delete(string key);

        void DropIndex(string field);

        /// <summary>
        /// Skip and limit default to 0 and int.MaxValue, so a call without paging arguments can
        /// return every match.
        /// </summary>
        IEnumerable<T> Find(Expression<Func<T, bool>> predicate, int skip = 0, int limit = int.MaxValue);

        T FirstOrDefault(Expression<Func<T, bool>> predicate);

        T FirstOrDefault(List<FieldFilterInfo> filters);

        T Get(string key);

        IEnumerable<T> GetAll();

        T GetByClientKey(string partialkey);

        T GetByClientKey(string clientName, string clientKey);

        IEnumerable<T> GetHot(int days);

        Dictionary<string, bool> GetIndexes();

        T GetNewItem();

        Type GetRecordType();
        DateTime GetStamp();

        bool KeyExist(string key);

        bool NeedsUpdated();

        DataResults Query(DataRequestFilter query);

        DataResults Query(List<FieldFilterInfo> filters);

        IEnumerable<T> QueryData(List<FieldFilterInfo> filters);

        string RebuildDataFile(ILogger log);

        string RefreshModels();

        bool Upsert(T record);

        bool WriteVersionFile();

        string CheckLastKey(string prefix, string lastKey);

        Task RefreshDatabase(DateTime fromCreationDate);

        Task<bool> DisconnectDatabase();

    }
}
