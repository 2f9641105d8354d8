/*
 * Byte-backed submit actions starting at 1, so EmptyTestOrder is 2 and zero is unnamed.
 */
namespace ALDANIX.Business.Enums
{
    public enum SubmitAction : byte
    {
        ReadOnlyView = 1,

        EmptyTestOrder
    }
}
