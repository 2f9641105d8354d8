/*
 * Lists the per-column aggregates used by AggregateExportColumnSetting; Header is 0 and the
 * default.
 */
namespace ALDANIX.Business.Enums
{
    public enum GridExportAggregateType
    {
        Header,
        Mean,
        Range,
        Count
    }
}
