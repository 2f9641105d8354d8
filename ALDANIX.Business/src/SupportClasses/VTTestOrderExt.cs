/*
 * Adds two name lists, for tests and confirmation tests, to a Vermont test order.
 */
using ALDANIX.Business.Entity.Vermont;
using System.Collections.Generic;


namespace ALDANIX.Business.SupportClasses
{
    public class VTTestOrderExt : VTTestOrderInfo
    {
        /// <summary>
        /// Items are typed as object, so no element type is enforced.
        /// </summary>
        public IEnumerable<object> TestsNames { get; set; }

        public IEnumerable<object> ConfirmationTestsNames { get; set; }
    }
}
