/*
 * Carries the user name and new password for an administrator password change; both are set only
 * through the constructor, as there is no parameterless one.
 */
namespace ALDANIX.Business.Request
{
    public class AdminChangePasswordRequest
    {
        public string UserName { get; set; }

        public string NewPassword { get; set; }

        public AdminChangePasswordRequest(string userName, string newPassword)
        {
            UserName = userName;
            NewPassword = newPassword;
        }
    }
}
