/*
 * Test order extended with a Name, marked Serializable.
 */
using System;

namespace ALDANIX.Business.Entity
{
    [Serializable]
    public class PendingOrderInfo : TestOrderInfo
    {
        public string Name { get; set; }
    }
}
