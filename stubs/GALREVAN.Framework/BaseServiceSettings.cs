// Stand-in for the maker's framework: the settings every service client reads.
namespace GALREVAN.Framework.ServiceClient.Configs
{
    public class BaseServiceSettings
    {
        public string ServiceBaseUrl { get; set; }
        public string PublicKey { get; set; }
    }
}
