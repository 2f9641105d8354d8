/*
 * Holds the key and display title of a single form step.
 */
namespace ALDANIX.Business.Entity
{
    public class FormStepInfo
    {
        public string Key { get; set; }
        public string Title { get; set; }
    }
}
