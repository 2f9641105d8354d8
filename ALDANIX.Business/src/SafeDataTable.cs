/*
 * An empty class with only a parameterless constructor and no other members.
 */
namespace ALDANIX.Business
{
    public class SafeDataTable
    {
        public SafeDataTable() { }
    }
}
