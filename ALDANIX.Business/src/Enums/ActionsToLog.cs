/*
 * Chooses between logging errors only or errors with data; Errors is 0 and the default.
 */
namespace ALDANIX.Business.Enums
{
    public enum ActionsToLog
    {
        Errors = 0,
        ErrorsAndData = 1,
    }
}
