/*
 * Pairs a new user's details with the password to set.
 */
namespace ALDANIX.Business.Request
{
    public class NewUserRequest
    {
        public UserInfo UserInfo { get; set; }
        public string UserPassword { get; set; }
    }
}
