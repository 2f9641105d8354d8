/*
 * How a tile shows progress: as a ratio, an inverted ratio, or progressively.
 */
namespace ALDANIX.Business.Enums
{
    public enum TileProgressType
    {
        Ratio,
        InvertedRatio,
        Progressive
}
}
