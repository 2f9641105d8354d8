/*
 * Reports whether a key operation completed, with either a unique id or an error message, built
 * through the static factory methods.
 */
namespace ALDANIX.Business.Responses
{
    public sealed class KeyResponse
    {
        /// <summary>
        /// Defaults to true; of the factory methods, only HasError sets it false.
        /// </summary>
        public bool Compete { get; set; } = true;
        public string ErrorMessage { get; set; }
        public string ErrorStack { get; set; }
        public string UniqueId { get; set; }

        #region Static Constructors

        /// <summary>
        /// Marks completion with no key, so UniqueId stays null.
        /// </summary>
        public static KeyResponse NoKey()
        {
            return new KeyResponse
            {
                Compete = true
            };
        }

        public static KeyResponse ClientKeyReturned(string key)
        {
            return new KeyResponse
            {
                Compete = true,
                UniqueId = key
            };
        }

        public static KeyResponse HasError(string message)
        {
            return new KeyResponse
            {
                Compete = false,
                ErrorMessage = message
            };
        }

        #endregion
    }
}
