/*
 * Declares the contracts the data synchronization layer works through, with no implementation
 * here. ICoreConnection reads, writes and removes entity items, reports errors against them and
 * runs custom controller calls. IDataSyncFrom and IDataSyncTo are a source and a target, and each
 * receives SyncSettings and an ICoreConnection through Setup. IClientConnection wraps a client
 * system and receives an ILWPConnection in Initialize. ILWPConnection queries and upserts
 * repository items, which are addressed either by RepositoryName or by a string name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using ALDANIX.Business.Request;
using ALDANIX.Business.Responses;
using ALDANIX.Business.Admin;
using ALDANIX.Business.Journals;
using ALDANIX.Business.Settings;
using ALDANIX.Business.Entity;

namespace ALDANIX.Business.DataSynchronization
{
    public interface ICoreConnection
    {
        /// <summary>
        /// This is a RepositoryListing, so lookups by repository key ignore case and Get returns
        /// null for an unknown key.
        /// </summary>
        RepositoryListing RepoTypes { get;set; }
        bool CoreIsReady();
        void ResetLogin();
        /// <summary>
        /// Each lookup comes in a JObject form and in a generic form that returns T. The ByLimsKey
        /// variants find an item by a client name plus that client's key instead of by the item's
        /// own key.
        /// </summary>
        JObject GetEntityItem(string entityName, string key);
        T GetEntityItem<T>(string entityName, string key);
        JObject GetEntityItemByLimsKey(string entityName, string clientName, string limsKey);
        T GetEntityItemByLimsKey<T>(string entityName, string clientName, string limsKey);
        /// <summary>
        /// Returns a bool, as do the move, remove, report and email calls below.
        /// </summary>
        bool UpdateItemKeys(EntityItemKeyInfo keyInfo);
        /// <summary>
        /// Offers two query styles: a single field name with a value, returning typed rows, or a
        /// full DataRequestFilter, returning DataResults.
        /// </summary>
        List<T> GetEntityData<T>(string entityName, string fieldName, object value);
        DataResults GetEntityData(ALDANIX.Business.DataRequest.DataRequestFilter filter);
        void ReportErrorWithEntityItem(string entityName, string key, string errorMessage);
        bool MoveTestOrderToErrorsList(string key);
        bool RemoveEntityItem(string entityName, string key);
        /// <summary>
        /// Accepts any object and hands back the stored item as a JObject.
        /// </summary>
        JObject AddOrUpdateEntityItem(string entityName, object item);
        /// <summary>
        /// The report goes to the given filePath and only a bool comes back, whereas
        /// IClientConnection.GetReportBase64 returns a string.
        /// </summary>
        bool GetReport(string key, string filePath);
        bool SendEmail(EmailSendRequest email);
        string RunCustomControllerGetMethod(string controllerName, string method);
        string RunCustomControllerPostMethod(string controllerName, string method, object postObject); // object will serialize
        List<T> GetAllData<T>(string entityName);
    }

    public interface IDataSyncFrom
    {
        /// <summary>
        /// Setup is the only member that receives the settings and the core connection.
        /// GetSyncUpdates returns SyncIndex items, and the three Sync methods below each take one
        /// SyncIndex to mark it as pending, successful or in error.
        /// </summary>
        void Setup(SyncSettings settings, ICoreConnection core);
        /// <summary>
        /// GetEachRecord hands records one at a time to a callback, while GetAllRecords returns
        /// them as one list.
        /// </summary>
        void GetEachRecord(string entityName, Action<object> processRecord);
        List<object> GetAllRecords(string entityName);
        List<SyncIndex> GetSyncUpdates();
        void SyncPending(SyncIndex pendingItem);
        void SyncSuccessful(SyncIndex finishedItem);
        void SyncError(SyncIndex errorItem);
        bool IsReadyToSync();
    }

    public interface IDataSyncTo
    {
        /// <summary>
        /// A target gets the same Setup as a source, then receives one SyncIndex per AddOrUpdate
        /// call and answers with a bool.
        /// </summary>
        void Setup(SyncSettings settings, ICoreConnection core);
        bool AddOrUpdate(SyncIndex info);
    }

    public interface IClientConnection
    {
        /// <summary>
        /// Initialize hands the client an ILWPConnection and returns a MessageResponse. IsOnline
        /// here also returns a MessageResponse, unlike ILWPConnection.IsOnline, which returns a
        /// bool.
        /// </summary>
        MessageResponse Initialize(string yourClientName, ILWPConnection aldanix);
        void ContactSupport(string message);
        string SupportEmailAddress { get; }
        TimeZoneInfo TimeZone { get; }

        MessageResponse IsOnline();
        /// <summary>
        /// The hot stamp is typed as object. GetUpdatesFor takes it back together with a page
        /// number and returns a list of strings.
        /// </summary>
        object GetNextHotStamp();
        List<string> GetUpdatesFor(string entityName, object hotStamp, int pageNumber);
        /// <summary>
        /// Full loads are also paged and are narrowed by a facility key.
        /// </summary>
        List<object> GetAllDataFor(string entityName, string facilityKey, int pageNumber);
        string GetEntityName(string aldanixEntityName);
        Dictionary<string, string> GetMappings(string mappingName);
        string CustomFieldMapping(string field, Dictionary<string, object> allValues);
        OrderInformation GetOrderInformation(string orderUniqueKey);
        Dictionary<string, object> GetSingle(string entityName, string uniqueKey);
        /// <summary>
        /// Adding, updating and submitting an order return a KeyResponse, while DeleteRecord
        /// returns a MessageResponse. Record data travels as string-keyed dictionaries.
        /// </summary>
        KeyResponse AddRecord(string entityName, Dictionary<string, object> data);
        KeyResponse UpdateRecord(string entityName, string uniqueKey, Dictionary<string, object> data);
        MessageResponse DeleteRecord(string entityName, string uniqueKey);
        KeyResponse SubmitNewOrder(Dictionary<string, object> data);
        string GetReportBase64(string uniqueKeyToReport);
    }

    /// <summary>
    /// Lists the nine repositories that ILWPConnection can address by enum; each ILWPConnection
    /// method that takes one also has a string overload.
    /// </summary>
    public enum RepositoryName
    {
        Analyte,
        Contact,
        Facility,
        OrderResult,
        Patient,
        Reporting,
        StaticData,
        Test,
        TestOrder
    }

    public interface ILWPConnection
    {
        /// <summary>
        /// Setup takes an address and credentials, while Login takes credentials again and returns
        /// a MessageResponse.
        /// </summary>
        void Setup(string careAddress, string username, string password);
        string ServiceCode();
        void SendEmail(EmailSendRequest email);
        Dictionary<string, string> RepositoryTypes { get; set; }
        /// <summary>
        /// IsReady returns a MessageResponse, whereas IsOnline returns only a bool.
        /// </summary>
        MessageResponse IsReady();
        bool IsOnline();
        MessageResponse Login(string username, string password);
        void Logout();

        /// <summary>
        /// The two-argument Get finds an item by its key, and the three-argument overloads below
        /// find it by client name and client key. Each comes in JObject and generic form, with the
        /// repository given as RepositoryName or as a string.
        /// </summary>
        JObject Get(RepositoryName sourceRepo, string key);
        JObject Get(string sourceRepo, string key);

        TReturnType Get<TReturnType>(RepositoryName sourceRepo,  string key);
        TReturnType Get<TReturnType>(string sourceRepo, string key);

        JObject Get(RepositoryName sourceRepo, string clientName, string clientKey);
        JObject Get(string sourceRepo, string clientName, string clientKey);

        TReturnType Get<TReturnType>(RepositoryName sourceRepo, string clientName, string clientKey);
        TReturnType Get<TReturnType>(string sourceRepo, string clientName, string clientKey);


        /// <summary>
        /// Filters are a params array, so a call may pass none; the DataRequest overloads take a
        /// whole request object instead.
        /// </summary>
        JObject FirstOrDefault(RepositoryName sourceRepo, params DataFilter[] filters);
        JObject FirstOrDefault(string sourceRepo, params DataFilter[] filters);

        TReturnType FirstOrDefault<TReturnType>(RepositoryName sourceRepo, params DataFilter[] filters);
        TReturnType FirstOrDefault<TReturnType>(string sourceRepo, params DataFilter[] filters);
        TReturnType FirstOrDefault<TReturnType>(DataRequest query);

        /// <summary>
        /// pageNumber selects one page of results, while the DataRequest overloads carry no
        /// separate page argument.
        /// </summary>
        List<TReturnType> Query<TReturnType>(RepositoryName sourceRepo, int pageNumber, params DataFilter[] filters);

        List<TReturnType> Query<TReturnType>(string sourceRepo, int pageNumber, params DataFilter[] filters);

        List<JObject> Query(RepositoryName sourceRepo, int pageNumber, params DataFilter[] filters);
        List<JObject> Query(string sourceRepo, int pageNumber, params DataFilter[] filters);
        List<TReturnType> Query<TReturnType>(DataRequest query);
        List<JObject> Query(DataRequest query);

        /// <summary>
        /// createJournal defaults to true, so a caller must pass false to upsert with it turned
        /// off.
        /// </summary>
        JObject Upsert(RepositoryName sourceRepo, JObject item, bool createJournal = true);
        JObject Upsert(string sourceRepo, JObject item, bool createJournal = true);
        T Upsert<T>(RepositoryName sourceRepo, T item, bool createJournal = true);
        T Upsert<T>(string sourceRepo, T item, bool createJournal = true);

        /// <summary>
        /// Returns a new JObject for the named repository, and accepts only a string name here.
        /// </summary>
        JObject CreateNewRepositoryItem(string sourceRepo);
    }
}
