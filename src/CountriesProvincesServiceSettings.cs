/*
 * Settings type adding no members of its own to its base settings class.
 */
namespace GALREVAN.Dictionary.CountriesProvinces.Client;

public class CountriesProvincesServiceSettings : GALREVAN.Framework.ServiceClient.Configs.BaseServiceSettings
{
	/// <summary>
	/// Body is empty, so only base initialization runs.
	/// </summary>
	public CountriesProvincesServiceSettings() { }
}
