/*
 * Defines a review flag where Yes is 0 and No is 1, the reverse of AnswerOption, so an unset field
 * reads as Yes.
 */
namespace ALDANIX.Business.Enums
{
    public enum FlaggedForReview
    {
        Yes = 0,
        No = 1
    }
}
