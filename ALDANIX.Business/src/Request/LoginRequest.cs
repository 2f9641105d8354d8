/*
 * Holds user credentials plus the user's local time as sent by the client.
 */
namespace ALDANIX.Business.Request
{
    public class LoginRequest
    {
        public string UserName { get; set; }
        public string Password { get; set; }

        public string UserLocalTime { get; set; }
    }
}
