/*
 * Models a sample with its recent tests and results. SampleTestResult holds the sample and two
 * lists, TestResult pairs one test's info with its results, and ResultInfoShort copies a subset of
 * fields from a ResultInfo.
 */
using System;
using System.Collections.Generic;

namespace ALDANIX.Business
{
    /// <summary>Holds the sample test and result info detail</summary>
    public class SampleTestResult : EntityRecord
    {
        public string SampleKey { get; set; }
        public Sample Sample { get; set; }
        public List<ResultInfoShort> LastResults { get; set; }

        public List<TestResult> LastTests { get; set; }
    }

    public class TestResult
    {
        public TestInfo TestInfo { get; set; }
        public List<ResultInfo> Results { get; set; }
    }

    public class ResultInfoShort
    {
        public string Key { get; set; }
        public string Status { get; set; }
        public DateTime? SampledDate { get; set; }
        public string IdText { get; set; }
        public int IdNumeric { get; set; }
        public string TestNumber { get; set; }
        public string LimsKey { get; set; }

        public List<TestResult> Tests { get; set; }

        /// <summary>
        /// Copies seven scalar fields from result, which must not be null; Tests is not set here
        /// and stays null until assigned.
        /// </summary>
        public ResultInfoShort(ResultInfo result)
        {
            Key = result.Key;
            Status = result.Status;
            SampledDate = result.SampledDate;
            IdText = result.IdText;
            IdNumeric = result.IdNumeric;
            TestNumber = result.TestNumber;
            LimsKey = result.LimsKey;
        }
    }


}
