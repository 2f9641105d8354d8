/*
 * Minimal language description holding only a code and a display name.
 */
namespace ALDANIX.Business.Translation
{
    public class LangDto
    {
        public string Code { get; set; }

        public string Name { get; set; }
    }
}
