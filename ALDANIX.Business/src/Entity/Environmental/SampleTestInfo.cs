namespace ALDANIX.Business.Entity.Environmental
{
    /// <summary>
    /// Test details held by SampleTestValueDetail and SampleTestDetailsPoint; nothing reads its contents.
    /// </summary>
    public class SampleTestInfo
    {
    }

    /// <summary>
    /// Point held by SampleTestDetailsPoint; nothing reads its contents.
    /// </summary>
    public class SampleTestPoint
    {
    }
}
