/*
 * Records one named method run for a client: its start and end times, the parameters passed, the
 * results and a file location. The two factory methods return instances with a preset client name
 * and method name and leave the other fields unset.
 */
using System;
using System.Collections.Generic;

namespace ALDANIX.Business.Journals
{
    public class RunnerInfo
    {
        public string FromKey { get; set; }
        /// <summary>
        /// Set to local time when the object is built, so each new instance is stamped at creation;
        /// EndDate stays DateTime.MinValue until assigned.
        /// </summary>
        public DateTime StartDate { get; set; } = DateTime.Now;
        public DateTime EndDate { get; set; }
        public string ClientName { get; set; }
        public string MethodName { get; set; }
        public List<object> Parameters { get; set; }
        public object Results { get; set; }
        public string FileLocation { get; set; }

        public static RunnerInfo CreatePONumberFix()
        {
            return new RunnerInfo
            {
                ClientName = "ZalnoDex",
                MethodName = "FixJobPurchaseOrder"
            };
        }

        public static RunnerInfo CreateActiveFacilityReportsNeverNew()
        {
            return new RunnerInfo
            {
                ClientName = "ZalnoDex",
                MethodName = "ActiveFacilityReportsNeverNew"
            };
        }

    }
}
