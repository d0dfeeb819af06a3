/*
 * Reads a country, province, district and ward hierarchy from a remote HTTP service on behalf of
 * an application (tenant) identified by a Guid. Every public method follows the same path.
 * BuildUrl puts the tenant's ServiceBaseUrl in front of a path under /v1/countries, and list calls
 * then append page and size. BuildHttpRequest makes a GET carrying the tenant's id and bearer key,
 * the inherited Client sends it, and Newtonsoft.Json parses the body. Both builders call
 * GetCountriesProvincesSettings, which prefers a configuration entry keyed by the application id
 * and falls back to the settings injected at construction. The HTTP status is not checked, and a
 * parsed result that is null or has null Data is returned as null.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using GALREVAN.Dictionary.CountriesProvinces.Client.Configs;
using GALREVAN.Dictionary.Entities;
using GALREVAN.Dictionary.Models;
using GALREVAN.Framework.ApiUtils.Responses;
using GALREVAN.Framework.Configuration;
using GALREVAN.Framework.ServiceClient;

namespace GALREVAN.Dictionary.CountriesProvinces.Client
{
    public class CountriesProvincesServiceClient : BaseServiceClient, ICountriesProvincesServiceClient
    {
        /// <summary>
        /// Searched on each call for settings specific to one application id.
        /// </summary>
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Fallback settings, used when configuration returns nothing for the application id.
        /// </summary>
        private readonly CountriesProvincesServiceSettings _settings;
        /// <summary>
        /// Path prefix appended to ServiceBaseUrl; every endpoint here extends it.
        /// </summary>
        private string baseUrl = "/v1/countries";

        public CountriesProvincesServiceClient(IConfiguration configuration, CountriesProvincesServiceSettings settings) : base(settings)
        {
            _configuration = configuration;
            _settings = settings;
        }

        public async Task<ResponsePagination<CountryResponseModel>> GetCountries(Guid applicationId, [FromQuery] int page = 1, [FromQuery] int size = 20)
        {
            string url = BuildUrl(applicationId, baseUrl);
            // page and size are sent as given, with no range check; the defaults produce
            // ?page=1&size=20.
            url += $"?page={page}&size={size}";

            var request = BuildHttpRequest(applicationId, url);

            var httpResponseMessage = await Client.SendAsync(request);
            // Malformed JSON makes DeserializeObject throw, and that exception reaches the caller
            // unhandled.
            var response = JsonConvert.DeserializeObject<ResponsePagination<CountryResponseModel>>(await httpResponseMessage.Content.ReadAsStringAsync());

            if (response == null || response.Data == null) return null;
            return response;
        }

        public async Task<ResponseObject<Country>> FindCountry(Guid applicationId, string countryCode)
        {
            // FindCountry adds no query string; the country code becomes the last path segment.
            string url = BuildUrl(applicationId, baseUrl + "/" + countryCode);

            var request = BuildHttpRequest(applicationId, url);

            var httpResponseMessage = await Client.SendAsync(request);
            var response = JsonConvert.DeserializeObject<ResponseObject<Country>>(await httpResponseMessage.Content.ReadAsStringAsync());

            if (response == null || response.Data == null) return null;
            return response;
        }

        public async Task<ResponsePagination<ProvinceResponseModel>> GetProvinces(Guid applicationId, string countryCode, [FromQuery] int page = 1, [FromQuery] int size = 20)
        {
            string url = BuildUrl(applicationId, baseUrl + "/" + countryCode + "/provinces");
            url += $"?page={page}&size={size}";

            var request = BuildHttpRequest(applicationId, url);

            var httpResponseMessage = await Client.SendAsync(request);
            var response = JsonConvert.DeserializeObject<ResponsePagination<ProvinceResponseModel>>(await httpResponseMessage.Content.ReadAsStringAsync());

            if (response == null || response.Data == null) return null;
            return response;
        }

        public async Task<ResponsePagination<DistrictResponseModel>> GetDistricts(Guid applicationId, string countryCode, int provinceId, [FromQuery] int page = 1, [FromQuery] int size = 20)
        {
            string url = BuildUrl(applicationId, $"{baseUrl}/{countryCode}/provinces/{provinceId}/districts");
            url += $"?page={page}&size={size}";

            var request = BuildHttpRequest(applicationId, url);

            var httpResponseMessage = await Client.SendAsync(request);
            var response = JsonConvert.DeserializeObject<ResponsePagination<DistrictResponseModel>>(await httpResponseMessage.Content.ReadAsStringAsync());

            if (response == null || response.Data == null) return null;
            return response;
        }

        public async Task<ResponsePagination<WardResponseModel>> GetWards(Guid applicationId, string countryCode, int provinceId, int districtId, [FromQuery] int page = 1, [FromQuery] int size = 20)
        {
            // With countryCode VN, provinceId 1, districtId 2 and default paging, the URL is
            // ServiceBaseUrl followed by
            // /v1/countries/VN/provinces/1/districts/2/wards?page=1&size=20.
            string url = BuildUrl(applicationId, $"{baseUrl}/{countryCode}/provinces/{provinceId}/districts/{districtId}/wards");
            url += $"?page={page}&size={size}";

            var request = BuildHttpRequest(applicationId, url);

            var httpResponseMessage = await Client.SendAsync(request);
            var response = JsonConvert.DeserializeObject<ResponsePagination<WardResponseModel>>(await httpResponseMessage.Content.ReadAsStringAsync());

            if (response == null || response.Data == null) return null;
            return response;
        }


        /// <summary>
        /// Headers go on each request, not on the Client's default headers: Add there keeps earlier
        /// values, so reuse would send the previous tenant's id and key too. Since these are shared
        /// by every call on one Client, concurrent calls for different tenants would interleave.
        /// </summary>
        protected virtual HttpRequestMessage BuildHttpRequest(Guid applicationId, string url)
        {
            var settings = GetCountriesProvincesSettings(applicationId);
            var request = new HttpRequestMessage(HttpMethod.Get, url);

            request.Headers.Add("X-ApplicationId", applicationId.ToString());

            // The key comes from the resolved settings, so a tenant without its own entry sends
            // the fallback PublicKey.
            request.Headers.Add("Authorization", "Bearer " + settings.PublicKey);
            return request;
        }

        protected virtual string BuildUrl(Guid applicationId, string url)
        {
            var settings = GetCountriesProvincesSettings(applicationId);
            // The two parts are joined with no separator, and every path here starts with a slash,
            // so a ServiceBaseUrl ending in a slash yields a double slash.
            return settings.ServiceBaseUrl + url;
        }

        protected virtual CountriesProvincesServiceSettings GetCountriesProvincesSettings(Guid applicationId)
        {
            // The lookup key is the id's default Guid string, lowercase with hyphens; this runs
            // twice per request, once from each builder.
            var settings = _configuration.GetSetting<CountriesProvincesServiceSettings>(applicationId.ToString());
            // Only a null result falls back; settings that are found but have empty fields are
            // used as they are.
            if (settings == null) return _settings;
            return settings;
        }
    }
}
