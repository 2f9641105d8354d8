using ALDANIX.Business.Entity;
using ALDANIX.Business.Responses;
using System;
using System.Data;

namespace ALDANIX.ZalnoDex.Entities
{
    /// <summary>
    /// Contract each LIMS entity handler fulfils. The two Get-each methods push records to the
    /// callback one at a time instead of returning a collection. GetRecords returns the raw
    /// DataTable for a single-column match, and GetALDANIXModel returns the converted central
    /// model for a journal entry, or null when nothing matches. In the SampleTestResult
    /// implementation, AddNewItem and UpdateItem always report success without writing.
    /// </summary>
    public interface IEntity
    {
        /// <summary>
        /// Add an item to SampleManager
        /// </summary>
        /// <param name="itemJson">Entity Json</param>
        /// <returns>MessageResponse</returns>
        MessageResponse AddNewItem(string itemJson);
        /// <summary>
        /// Update an item in SampleManager
        /// </summary>
        /// <param name="clientKey">Client Key</param>
        /// <param name="itemJson">Entity Json</param>
        /// <returns>MessageResponse</returns>
        MessageResponse UpdateItem(string clientKey, string itemJson);

        /// <summary>
        /// Gets the Existing Value in ALDANIX
        /// </summary>
        /// <returns>Json Object</returns>
        object GetALDANIXModel(Business.Journals.SyncIndex journal);

        /// <summary>
        /// Returns each record from the database table to a function
        /// </summary>
        /// <param name="processRecord">func to process record</param>
        void GetEachRecord(Action<dynamic> processRecord);

        /// <summary>
        /// Returns each record from the database table based on a filter to a function
        /// </summary>
        /// <param name="fieldName">Field Name to filter on</param>
        /// <param name="value">Value to filter on</param>
        /// <param name="processRecord">func to process record</param>
        void GetEachQueriedRecord(string fieldName, string value, Action<dynamic> processRecord);
        /// <summary>
        /// Returns a record or specified set of records from the database
        /// </summary>
        /// <param name="fieldName">Field Name to filter on</param>
        /// <param name="value">Value to filter on</param>
        /// <returns></returns>
        DataTable GetRecords(string fieldName, string value);
    }
}
