/*
 * Code and description record; Display joins both with a single space.
 */
namespace ALDANIX.Business.Entity
{
    public class IcdCodeInfo : EntityRecord
    {
        public string Code { get; set; }
        public string Description { get; set; }

        public string Display => Code + " " + Description;
    }
}
