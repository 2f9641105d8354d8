/*
 * Web actions that can be named, numbered from zero (GridView) to seven (ShareReport).
 */
namespace ALDANIX.Business.Enums
{
    public enum WebAction
    {
        GridView,
        Redirect,
        EditOrder,
        GetReport,
        DetailsView,
        PathReport,
        TerminateCase,
        ShareReport
    }
}
