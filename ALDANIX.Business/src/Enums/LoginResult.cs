/*
 * Lists the outcomes of a login attempt. Values are implicit from 0, so an unset result is
 * PassControlToLabWebPortal, not Success.
 */
namespace ALDANIX.Business.Enums
{
    public enum LoginResult
    {
        PassControlToLabWebPortal,
        Success,
        InvalidPassword,
        UserExpired,
        NeedToChangePassword,
        UserNotFound,
        UserIsNotActive,
        AccountLocked,
        VerificationFailed,
        Required2fa,
        RedirectTo
    }
}
