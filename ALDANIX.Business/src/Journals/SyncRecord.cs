/*
 * Adds the synced entity's data, as a JSON object, to a SyncIndex entry.
 */
using Newtonsoft.Json.Linq;


namespace ALDANIX.Business.Journals
{
    public class SyncRecord : SyncIndex
    {
        public JObject EntityObject { get; set; }
    }
}
