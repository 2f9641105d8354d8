/*
 * Pairs a user name with the code to validate.
 */
namespace ALDANIX.Business.Request
{
    public class Validate2faRequest
    {
        public string Code { get; set; }
        public string UserName { get; set; }
    }
}
