/*
 * Integration tests that run the countries-and-provinces client over real HTTP against the stub
 * service, started as a separate process. ServiceFixture starts that process once for the test
 * class, on a port found free just before, and builds each scope as a host would, with a default
 * settings section and one for TenantId. The expected codes and names come from the stub's data
 * file, so editing that data changes these assertions. The tenant tests depend on the stub
 * rejecting any id sent with a bearer key that is not its own.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using GALREVAN.Dictionary.CountriesProvinces.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GALREVAN.Dictionary.CountriesProvinces.Client.Tests
{
    /// <summary>
    /// Starts the stand-in service with its shipped data and applications on a free port.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        /// <summary>
        /// CreateScope gives TenantId its own section, while DefaultId has none, so calls for
        /// DefaultId take the default section's settings.
        /// </summary>
        public const string TenantId = "7d3c2a51-4b8e-4f6a-9c10-2e5b8d9f4a01", DefaultId = "b41f9e22-6c3d-4a7b-8e55-0f1a2b3c4d02";
        private readonly Process _server;
        private readonly string _baseUrl;

        public ServiceFixture()
        {
            // Port 0 lets the operating system pick a free port; the listener is stopped at once
            // so the server process can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            _baseUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // From the test output folder, four levels up reaches the repository root in the usual
            // bin/configuration/framework layout.
            var project = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/CountriesProvincesService");
            // Because of --no-build, the stub project must already be built; the --urls after --
            // passes the chosen address to the stub's host.
            _server = Process.Start(new ProcessStartInfo("dotnet", $"run --no-build --project {project} -- --urls {_baseUrl}") { RedirectStandardOutput = true });
            string line;
            // Blocks until the host logs its start, so no test calls the server before it listens;
            // if the process ends first, ReadLine gives null and the loop stops.
            while ((line = _server.StandardOutput.ReadLine()) != null && !line.Contains("Application started")) { }
            // Keeps reading the redirected output in the background, so a full pipe buffer cannot
            // stall the server when it writes logs.
            _ = _server.StandardOutput.ReadToEndAsync();
        }

        /// <summary>
        /// Resolves the client as a host does: the default section (unless withDefault is false), a
        /// section for TenantId with its own key, IConfiguration registered, the library's
        /// registration and a scope.
        /// </summary>
        public IServiceScope CreateScope(bool withDefault = true)
        {
            // With withDefault false, the filter keeps only the keys that start with TenantId, so
            // only the tenant section exists.
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["CountriesProvincesServiceSettings:ServiceBaseUrl"] = _baseUrl,
                ["CountriesProvincesServiceSettings:PublicKey"] = "default-key",
                [TenantId + ":ServiceBaseUrl"] = _baseUrl,
                [TenantId + ":PublicKey"] = "tenant-one-key",
            }.Where(p => withDefault || p.Key.StartsWith(TenantId))).Build();
            // A bare ServiceCollection, unlike a host, does not register IConfiguration, so it is
            // added here by hand.
            var services = new ServiceCollection().AddSingleton<IConfiguration>(configuration);
            return services.RegisterCountriesProvincesClientComponents(configuration).BuildServiceProvider().CreateScope();
        }

        /// <summary>
        /// Kill(true) ends the whole process tree, including the app that dotnet run started, not
        /// just the launcher.
        /// </summary>
        public void Dispose() => _server.Kill(true);
    }

    /// <summary>
    /// The fixture, and with it the server, is shared by every test in the class; xUnit creates a
    /// new instance of the class for each test, so each test gets a fresh scope and client.
    /// </summary>
    public class CountriesProvincesServiceClientTests : IClassFixture<ServiceFixture>
    {
        private static readonly Guid Tenant = Guid.Parse(ServiceFixture.TenantId), Default = Guid.Parse(ServiceFixture.DefaultId);
        private readonly ServiceFixture _fixture;
        private readonly ICountriesProvincesServiceClient _client;

        public CountriesProvincesServiceClientTests(ServiceFixture fixture)
        {
            _fixture = fixture;
            _client = fixture.CreateScope().ServiceProvider.GetRequiredService<ICountriesProvincesServiceClient>();
        }

        [Fact]
        public async Task Register_ResolvesOneRealClientPerScope()
        {
            var scope = _fixture.CreateScope();
            var client = scope.ServiceProvider.GetRequiredService<ICountriesProvincesServiceClient>();
            Assert.IsType<CountriesProvincesServiceClient>(client);
            // The same instance within one scope and a different one in another scope is what a
            // scoped registration gives.
            Assert.Same(client, scope.ServiceProvider.GetRequiredService<ICountriesProvincesServiceClient>());
            Assert.NotSame(client, scope.ServiceProvider.CreateScope().ServiceProvider.GetRequiredService<ICountriesProvincesServiceClient>());
            var tenantOnly = _fixture.CreateScope(withDefault: false).ServiceProvider.GetRequiredService<ICountriesProvincesServiceClient>();
            // Without the default section, the tenant is still served through its own section.
            Assert.NotNull(await tenantOnly.GetCountries(Tenant));
        }

        [Fact]
        public async Task GetCountries_GivesTheRequestedPage()
        {
            // Countries come back in the data file's order, FR, JP, VN; page 2 of size 2 skips
            // (2-1)*2 = 2 of them, which leaves VN.
            Assert.Equal(new[] { "FR", "JP" }, (await _client.GetCountries(Tenant, 1, 2)).Data.Select(c => c.Code));
            Assert.Equal(new[] { "VN" }, (await _client.GetCountries(Tenant, 2, 2)).Data.Select(c => c.Code));
        }

        [Fact]
        public async Task FindCountry_GivesTheCountryOrNullForAnUnknownCode()
        {
            Assert.Equal("Viet Nam", (await _client.FindCountry(Tenant, "VN")).Data.Name);
            // The stub answers 404 for an unknown code, and the client is expected to give null
            // instead of throwing.
            Assert.Null(await _client.FindCountry(Tenant, "XX"));
        }

        [Fact]
        public async Task GetProvinces_GivesTheCountrysProvinces()
        {
            var provinces = await _client.GetProvinces(Tenant, "VN");
            Assert.Equal(new[] { "1 Ha Noi", "2 Ho Chi Minh City" }, provinces.Data.Select(p => $"{p.Id} {p.Name}"));
        }

        [Fact]
        public async Task GetDistricts_GivesTheProvincesDistricts()
        {
            var districts = await _client.GetDistricts(Tenant, "VN", 1);
            Assert.Equal(new[] { "1 Ba Dinh", "2 Hoan Kiem" }, districts.Data.Select(d => $"{d.Id} {d.Name}"));
        }

        [Fact]
        public async Task GetWards_GivesTheDistrictsWards()
        {
            var wards = await _client.GetWards(Tenant, "VN", 1, 2);
            Assert.Equal(new[] { "4 Hang Bac", "5 Hang Dao" }, wards.Data.Select(w => $"{w.Id} {w.Name}"));
        }

        /// <summary>
        /// The service accepts each id with its own key only, so a call succeeds only when the
        /// tenant's own section (or the default, where it has none) supplied the headers.
        /// </summary>
        [Fact]
        public async Task Tenants_OneClientServesEachIdWithItsOwnSettingsInARow()
        {
            // Tenant, then Default, then Tenant again: each call must take its settings from the
            // id it is given, not from the call before it.
            Assert.NotNull(await _client.GetCountries(Tenant));
            Assert.NotNull(await _client.GetCountries(Default));
            Assert.NotNull(await _client.GetCountries(Tenant));
            // The stub does not accept a new random id, so this call is expected to give null.
            Assert.Null(await _client.GetCountries(Guid.NewGuid()));
            // 5000 concurrent calls on one client alternate between the two ids; if any call sent
            // one id with the other's key, the stub's id-and-key check would reject it, the call
            // would give null as for the unknown id above, and Assert.NotNull would fail.
            var calls = Enumerable.Range(0, 5000).Select(i => Task.Run(() => _client.GetCountries(i % 2 == 0 ? Tenant : Default)));
            Assert.All(await Task.WhenAll(calls), Assert.NotNull);
        }
    }
}
