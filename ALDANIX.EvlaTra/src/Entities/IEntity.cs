/*
 * Defines what each synced entity type supplies: add or update from JSON, load one model by
 * origRec, and stream every record.
 */
using ALDANIX.Business.Responses;
using System;

namespace ALDANIX.EvlaTra.Entities
{
    public interface IEntity
    {
        MessageResponse AddNewItem(string itemJson);

        MessageResponse UpdateItem(string origRec, string itemJson);

        object GetALDANIXModel(string origRec);

        void GetEachRecord(Action<object> processRecord);
    }
}
