/*
 * Lists alert triggers with fixed values, with NoTrigger as 0 and the default.
 */
namespace ALDANIX.Business.Enums
{
    public enum AlertTrigger
    {
        NoTrigger = 0,
        SampleSubmitted = 1,
        FinalReport = 2
    }
}
