/*
 * Holds a user name, a password and an ExternalUser value for an administrator login.
 */
namespace ALDANIX.Business.Request
{
    public class AdminLoginRequest
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public string ExternalUser { get; set; }
    }
}
