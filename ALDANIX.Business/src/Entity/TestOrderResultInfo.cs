/*
 * Holds one analyte result for a test order together with its processing dates, and derives
 * turnaround times and composite keys from the stored fields. Each derived property has an empty
 * setter, so any assigned value is discarded and the getter recomputes it on every read.
 */
using System;

namespace ALDANIX.Business.Entity
{
    public class TestOrderResultInfo
    {
        public string TestName { get; set; }
        public string TestCode { get; set; }
        public string AnalyteName { get; set; }
        public string AnalyteType { get; set; }
        public string AnalyteCode { get; set; }
        public string ResultText { get; set; }
        public string Method { get; set; }
        public string Interpretation { get; set; }
        public string Reference { get; set; }
        public string AlertText { get; set; }
        public string ResultCode { get; set; }
        public int Sorter { get; set; }
        public string SubSampleId { get; set; }

        public DateTime? DateAnalyzed { get; set; }
        public DateTime? DateSetup { get; set; }
        public DateTime? DateReported { get; set; }

        public DateTime? DateReceived { get; set; }


        /// <summary>
        /// Whole hours from received to reported, truncated toward zero; for example, 08:00 to
        /// 07:30 next day is 23.5, giving 23. Null if either date is missing.
        /// </summary>
        public int? TurnaroundTimeHours { 
            get 
            {
                if (DateReported != null)
                {
                    if (DateReceived != null)
                    {
                        return (int)(DateReported.Value - DateReceived.Value).TotalHours;
                    }
                }
                return null;
            }

            set { }
        }

        public int? TurnaroundTimeDays
        {
            get
            {
                if (DateReported != null)
                {
                    if (DateReceived != null)
                    {
                        // Within one calendar year, only day-of-year numbers count and the time of
                        // day is ignored: same day gives 0, and 23:00 to 01:00 next day gives 1.
                        if (DateReported.Value.Year == DateReceived.Value.Year)
                        {
                            var days = DateReported.Value.DayOfYear - DateReceived.Value.DayOfYear;
                            return days;
                        }

                        // Across a year boundary, the elapsed days are truncated, then one is
                        // added: Dec 31 10:00 to Jan 1 09:00 gives 0+1=1.
                        return (int)(DateReported.Value - DateReceived.Value).TotalDays + 1;
                    }
                }
                return null;
            }

            set { }
        }

        public string Comment { get; set; }

        public string TestIdentity
        {
            get
            {
                // A null part concatenates as an empty string, so a null AnalyteName yields
                // "TestName_".
                return this.TestName + "_" + this.AnalyteName;
            }
            set { }
        }

        public string TestName_Method
        {
            get
            {
                return this.TestName + "_" + this.Method;
            }
            set { }
        }


    }
}
