using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Dictionary.CountriesProvinces.Client.Configs;

namespace GALREVAN.Dictionary.CountriesProvinces.Client
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterCountriesProvincesClientComponents(this IServiceCollection services, IConfiguration configuration)
        {
            // Binds the CountriesProvincesServiceSettings section once at startup. It is the
            // fallback for tenants that have no section of their own, and it is null when the
            // section is absent.
            // Empty settings are registered then, so tenants with their own section still work.
            var settings = configuration.GetSection("CountriesProvincesServiceSettings").Get<CountriesProvincesServiceSettings>();
            services.AddSingleton(typeof(CountriesProvincesServiceSettings), settings ?? new CountriesProvincesServiceSettings());

            // Scoped lifetime gives each scope its own client, so header changes stay within that
            // scope.
            services.AddScoped<ICountriesProvincesServiceClient, CountriesProvincesServiceClient>();

            return services;
        }
    }
}
