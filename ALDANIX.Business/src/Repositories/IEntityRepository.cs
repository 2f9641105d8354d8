/*
 * Declares a repository contract over EntityRecord items, with string-keyed create, read, update
 * and delete, plus lookups driven by a DataRequest or a where-clause string, each taking a
 * parameter list.
 */
using System.Collections.Generic;
using ALDANIX.Business.Entity;


namespace ALDANIX.Business.Repositories
{
    /// <summary>Defines an entity repository working on EntityRecord items.</summary>
    public interface IEntityRepository
    {
        #region CRUD

        // CREATE
        void Add(EntityRecord item);

        // READ
        IEnumerable<EntityRecord> GetAll();
        EntityRecord Find(string key);

        // DELETE
        void Remove(string key);

        // UPDATE
        void Update(EntityRecord item);
        #endregion
    
        #region Advance Operations
        IEnumerable<object> Lookup(ALDANIX.Business.Request.DataRequest request, List<object> parameters);
        /// <summary>
        /// Here the filter arrives as plain text beside its parameters, instead of inside a
        /// DataRequest.
        /// </summary>
        IEnumerable<object> Lookup(string whereClause, List<object> parameters);
        int LookupCount(ALDANIX.Business.Request.DataRequest request, List<object> parameters);

        #endregion
    }
}
