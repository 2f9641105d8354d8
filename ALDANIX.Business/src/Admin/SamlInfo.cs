/*
 * Carries a single SAMLResponse string and does no parsing or checking of it.
 */
namespace ALDANIX.Business.Admin
{
    public class SamlInfo
    {
        public string SAMLResponse { get; set; }
    }
}
