/*
 * Plain mutable holder of three strings, none validated, each defaulting to null.
 */
namespace ALDANIX.Business.Entity
{
    public class ErrorLogInfo
    {
        public string From { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
    }
}
