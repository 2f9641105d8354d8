/*
 * Carries one row of submitted data through a batch: the data dictionary, the form model it
 * belongs to, the submitting user and the batch key. CreateItem writes the creator's key and name
 * into the data before wrapping it.
 */
using System;
using System.Collections.Generic;
using ALDANIX.Business.Helpers;

namespace ALDANIX.Business.Entity
{
    public class BatchItem
    {
        public string Key { get; set; }
        public  Dictionary<string, object> Data { get; set; }
        public FormModelInfo Model { get; set; }
        public string BatchKey { get; set; }
        public int TotalNumberInBatch { get; set; }
        public int MyNumber { get; private set; }
        public UserInfo User { get; set; }
        public string QueueId { get; set; }
        public string Log { get; set; }

        public BatchItem()
        {
            // Each item gets a fresh GUID key, and CreateItem keeps that key because it builds
            // through this constructor.
            this.Key = Guid.NewGuid().ToString();
        }

        public static BatchItem CreateItem(string key, UserInfo user, FormModelInfo model, Dictionary<string, object> data)
        {
            data.UpsertValue("CreatedByKey", user.Key);
            data.UpsertValue("CreatedByName", user.AddressingName);
            return new BatchItem
            {
                User = user,
                BatchKey = key,
                Model = model,
                Data = data,
            };
        }
    }
}
