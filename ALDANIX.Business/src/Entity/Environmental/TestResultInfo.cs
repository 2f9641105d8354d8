/*
 * Carries one test result on top of EntityRecord, linking sample, facility, test and job keys to
 * the result value, units, status and dates.
 */
using System;

namespace ALDANIX.Business.Entity.Environmental
{
	public class TestResultInfo : EntityRecord
	{
		public string SampleAccessioningId { get; set; }

		public string SampleKey { get; set; }

		public string FacilityKey { get; set; }

		public string FacilityName { get; set; }

		public string TestKey { get; set; }

		public string TestName { get; set; }

		public string TestStatus { get; set; }

		public string Name { get; set; }

		public string Method { get; set; }

		public string Reference { get; set; }

		public string Text { get; set; }

		public string Value { get; set; }

		public string Units { get; set; }

		public string JobKey { get; set; }

		public string JobName { get; set; }

		public string Status { get; set; }

		public string ResultText { get; set; }

		public string OutOfRange { get; set; }

		/// <summary>
		/// Not nullable, so an unset date reads as DateTime.MinValue, as do the two dates below.
		/// </summary>
		public DateTime DateResultEntered { get; set; }

		public DateTime DateResultAuthorised { get; set; }

		public DateTime DateTested { get; set; }

		/// <summary>
		/// Starts as an empty string, unlike the other strings, which start as null.
		/// </summary>
		public string SpecimenStatus { get; set; } = string.Empty;
	}
}
