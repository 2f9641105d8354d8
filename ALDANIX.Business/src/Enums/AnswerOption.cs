/*
 * Defines a No/Yes answer with No as 0 and Yes as 1, matching the false/true ordering.
 */
namespace ALDANIX.Business.Enums
{
    public enum AnswerOption
    {
        No = 0,
        Yes = 1
    }
}
