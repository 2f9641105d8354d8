/*
 * Holds an application's numeric identifier and optional name.
 */
using Newtonsoft.Json.Linq;



namespace ALDANIX.Business
{
    public class Application
    {
        public int Id { get; set; }
        public string? Name { get; set; }


    }
}
