/*
 * Declares the same CRUD and lookup contract as IEntityRepository, but typed over the entity T and
 * keyed by string.
 */
using System.Collections.Generic;


namespace ALDANIX.Business.Repositories
{
    /// <summary>Defines a generic repository.
    /// T is an entity.</summary>
    public interface IGenericRepository<T>
    {
        #region CRUD

        // CREATE
        void Add(T item);

        // READ
        IEnumerable<T> GetAll();
        T Find(string key);

        // DELETE
        void Remove(string key);

        // UPDATE
        void Update(T item);
        #endregion
    
        #region Advance Operations
        IEnumerable<object> Lookup(ALDANIX.Business.Request.DataRequest request, List<object> parameters);
        /// <summary>
        /// Only this overload returns typed T items; the DataRequest overload returns untyped
        /// objects.
        /// </summary>
        IEnumerable<T> Lookup(string whereClause, List<object> parameters);
        int LookupCount(ALDANIX.Business.Request.DataRequest request, List<object> parameters);

        #endregion
    }
}
