// The library's start: does a host's part (configuration, registration, a scope) and calls each
// job once. Usage: dotnet run --project example -- <applicationId> <countryCode> <provinceId> <districtId>
using GALREVAN.Dictionary.CountriesProvinces.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;

var builder = Host.CreateApplicationBuilder(args);
builder.Services.RegisterCountriesProvincesClientComponents(builder.Configuration);
using var scope = builder.Build().Services.CreateScope();
var client = scope.ServiceProvider.GetRequiredService<ICountriesProvincesServiceClient>();

var applicationId = Guid.Parse(args[0]);
string countryCode = args[1];
int provinceId = int.Parse(args[2]), districtId = int.Parse(args[3]);

Print("GetCountries", await client.GetCountries(applicationId));
Print("FindCountry", await client.FindCountry(applicationId, countryCode));
Print("GetProvinces", await client.GetProvinces(applicationId, countryCode));
Print("GetDistricts", await client.GetDistricts(applicationId, countryCode, provinceId));
Print("GetWards", await client.GetWards(applicationId, countryCode, provinceId, districtId));

static void Print(string name, object result) => Console.WriteLine(name + ": " + JsonConvert.SerializeObject(result));
