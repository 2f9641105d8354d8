/*
 * Carries a contact message: its subject, text, type and any attached files, untyped.
 */
namespace ALDANIX.Business.Request
{
    public class ContactUsRequest
    {
        public string Subject { get; set; }

        public string Message { get; set; }

        public string Type { get; set; }

        public object[] Files { get; set; }
    }
}
