/*
 * A success flag with a message, plus factory methods for success and failure.
 */
namespace ALDANIX.Business.Responses
{
    public class MessageResponse
    {
        public bool IsGood { get; set; }
        /// <summary>
        /// Another name for IsGood; setting either changes both.
        /// </summary>
        public bool Result { get { return IsGood;}  set { IsGood = value; } }
        public string Message { get; set; }

        /// <summary>
        /// Same outcome as IsSuccessful(message), except the message defaults to an empty string
        /// where IsSuccessful() leaves it null.
        /// </summary>
        public static MessageResponse Good(string message = "")
        {
            return new MessageResponse { Result = true, Message = message };
        }

        public static MessageResponse IsSuccessful()
        {
            return new MessageResponse { IsGood = true };
        }
        public static MessageResponse IsSuccessful(string message)
        {
            return new MessageResponse { IsGood = true, Message = message };
        }

        public static MessageResponse HasFailed(string message)
        {
            return new MessageResponse { IsGood = false, Message = message };
        }
    }
}
