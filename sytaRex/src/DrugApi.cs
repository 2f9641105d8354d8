/*
 * Declares an internal class whose only member is an empty constructor.
 */
namespace sytaRex
{
    internal class DrugApi
    {
        public DrugApi() { }
    }
}
