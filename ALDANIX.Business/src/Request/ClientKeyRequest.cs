/*
 * Names a repository and a client together with a client key value.
 */
namespace ALDANIX.Business.Request
{
    public class ClientKeyRequest
    {
        public string RepositoryName { get; set; }
        public string ClientName { get; set; }
        public string ClientKey { get; set; }
    }
}
