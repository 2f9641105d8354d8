/*
 * A minimal email: one recipient address, a subject and a message body.
 */
namespace ALDANIX.Business.Request
{
    public class QuickEmailRequest
    {
        public string ToAddress { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
    }
}
