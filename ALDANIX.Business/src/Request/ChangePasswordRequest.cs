/*
 * Carries the old password, the new one and its confirmation for a password change.
 */
namespace ALDANIX.Business.Request
{
    public class ChangePasswordRequest
    {
        public string OldPassword { get; set; }

        public string NewPassword { get; set; }

        public string ConfirmationPassword { get; set; }
    }
}
