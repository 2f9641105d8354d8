/*
 * Extends TestOrderInfo with a single Name property and nothing else.
 */
namespace ALDANIX.Business
{
    public class PendingOrderInfo : TestOrderInfo
    {
        public string Name { get; set; }
    }
}
