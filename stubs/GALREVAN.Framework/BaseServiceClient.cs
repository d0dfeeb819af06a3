// Stand-in for the maker's framework: the HttpClient that a service client sends its calls with.
using System.Net.Http;
using GALREVAN.Framework.ServiceClient.Configs;

namespace GALREVAN.Framework.ServiceClient
{
    public class BaseServiceClient
    {
        public BaseServiceClient(BaseServiceSettings settings) { }

        protected HttpClient Client { get; } = new HttpClient();
    }
}
