/*
 * Small containers that pair a string value or a SampleTestPoint with SampleTestInfo details;
 * SampleTestObject holds an array of such value pairs.
 */
namespace ALDANIX.Business.Entity.Environmental
{
	public class SampleTestObject
	{
		public string Value { get; set; }

		public SampleTestValueDetail[] Details { get; set; }
	}

	public class SampleTestValueDetail
	{
		public string Value { get; set; }

		public SampleTestInfo Details { get; set; }
	}

	public class SampleTestDetailsPoint
	{
		public SampleTestInfo Details { get; set; }

		public SampleTestPoint Point { get; set; }
	}
}
