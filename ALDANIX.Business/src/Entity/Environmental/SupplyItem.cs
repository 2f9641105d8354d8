namespace ALDANIX.Business.Entity.Environmental
{
    /// <summary>
    /// Element of SupplyOrderInfo.Items; nothing reads its contents.
    /// </summary>
    public class SupplyItem
    {
    }
}
