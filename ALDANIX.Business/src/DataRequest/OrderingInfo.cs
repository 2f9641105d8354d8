/*
 * Pairs a field name with a direction; CorrectedDataRequest.Fill joins the two as "FieldName
 * Direction".
 */
using Newtonsoft.Json;

namespace ALDANIX.Business.DataRequest
{
    public class OrderingInfo
    {
        public string FieldName { get; set; }

        public string Direction { get; set; }
    }
}
