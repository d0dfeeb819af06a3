/*
 * Contract for paged reads of a country, province, district and ward hierarchy per application id.
 * Each level takes its parents' country code and numeric ids, and FindCountry fetches one country.
 * CountriesProvincesServiceClient returns null rather than an empty result when the service gives
 * no data.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using GALREVAN.Dictionary.Entities;
using GALREVAN.Dictionary.Models;
using GALREVAN.Framework.ApiUtils.Responses;

namespace GALREVAN.Dictionary.CountriesProvinces.Client
{
    public interface ICountriesProvincesServiceClient
    {
        Task<ResponsePagination<CountryResponseModel>> GetCountries(Guid applicationId, [FromQuery] int page = 1, [FromQuery] int size = 20);
        Task<ResponseObject<Country>> FindCountry(Guid applicationId, string countryCode);
        Task<ResponsePagination<ProvinceResponseModel>> GetProvinces(Guid applicationId, string countryCode, [FromQuery] int page = 1, [FromQuery] int size = 20);
        Task<ResponsePagination<DistrictResponseModel>> GetDistricts(Guid applicationId, string countryCode, int provinceId, [FromQuery] int page = 1, [FromQuery] int size = 20);
        Task<ResponsePagination<WardResponseModel>> GetWards(Guid applicationId, string countryCode, int provinceId, int districtId, [FromQuery] int page = 1, [FromQuery] int size = 20);
    }
}
