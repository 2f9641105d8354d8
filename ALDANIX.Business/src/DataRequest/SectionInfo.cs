/*
 * Describes one section entry of a batch request, which points to a data request by key and holds
 * a Value and a counter-only flag.
 */
namespace ALDANIX.Business.DataRequest
{
    public class SectionInfo
    {
        public string Title { get; set; }
        public string Description { get; set; }

     
        public string DataRequestKey { get; set; }
        public string EntityName { get; set; }
        public string FilterBy { get; set; }
        public string DataMember { get; set; }
        public bool CounterOnly { get; set; }
        public object Value { get; set; }

    }
}
