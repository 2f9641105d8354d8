/*
 * Names an SMS template, the destination phone and untyped template parameters.
 */
namespace ALDANIX.Business.Request
{
    public class SmsSendRequest
    {
        public string Template { get; set; }
        public string ToPhone { get; set; }

        public object Parameters { get; set; }
    }
}
