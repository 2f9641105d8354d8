/*
 * Gives a URL to redirect to and an AddTab flag.
 */
namespace ALDANIX.Business.Responses
{
    public class RedirectResponse
    {
        /// <summary>
        /// Always returns the same fixed text, so serialized output names the response kind.
        /// </summary>
        public string ResponseName => "RedirectResponse";
        public string RedirectURL { get; set; }
        public bool AddTab { get; set; }
    }
}
