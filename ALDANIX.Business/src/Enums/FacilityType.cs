/*
 * Lists facility kinds with fixed values 0 to 4; Collection is 0 and the default.
 */
namespace ALDANIX.Business.Enums
{
    public enum FacilityType
    {
        Collection = 0,
        Submitter = 1,
        PublicHealthOfficial = 2,
        Full = 3,
        CreatingSampling = 4
    }
}
