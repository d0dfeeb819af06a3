/*
 * Client settings; the ServiceBaseUrl and PublicKey that the client reads come from
 * BaseServiceSettings.
 */
using GALREVAN.Framework.ServiceClient.Configs;

namespace GALREVAN.Dictionary.CountriesProvinces.Client.Configs
{
    public class CountriesProvincesServiceSettings : BaseServiceSettings
    {
    }
}
