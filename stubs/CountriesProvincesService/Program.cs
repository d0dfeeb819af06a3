// Stand-in for the remote countries-and-provinces directory service: serves the countries of its
// DataFile to the application ids listed, with their public keys, in its Applications section.
using System.Text.Json;

var app = WebApplication.CreateBuilder(args).Build();
var countries = JsonSerializer.Deserialize<List<Country>>(File.ReadAllText(app.Configuration["DataFile"]), JsonSerializerOptions.Web);

app.Use(async (context, next) =>
{
    var key = app.Configuration[$"Applications:{context.Request.Headers["X-ApplicationId"]}"];
    if (key == null || context.Request.Headers.Authorization != "Bearer " + key)
        context.Response.StatusCode = 401;
    else
        await next();
});

Country FindCountry(string code) => countries.FirstOrDefault(c => c.Code == code);
Province FindProvince(string code, int provinceId) => FindCountry(code)?.Provinces.FirstOrDefault(p => p.Id == provinceId);
District FindDistrict(string code, int provinceId, int districtId) => FindProvince(code, provinceId)?.Districts.FirstOrDefault(d => d.Id == districtId);

// Pages count from 1.
static IResult Page(IEnumerable<object> items, int page, int size) =>
    Results.Json(new { data = items.Skip((page - 1) * size).Take(size) });

app.MapGet("/v1/countries", (int page = 1, int size = 20) =>
    Page(countries.Select(c => new { c.Code, c.Name }), page, size));
app.MapGet("/v1/countries/{code}", (string code) =>
    FindCountry(code) is { } c ? Results.Json(new { data = new { c.Code, c.Name } }) : Results.NotFound());
app.MapGet("/v1/countries/{code}/provinces", (string code, int page = 1, int size = 20) =>
    FindCountry(code) is { } c ? Page(c.Provinces.Select(p => new { p.Id, p.Name }), page, size) : Results.NotFound());
app.MapGet("/v1/countries/{code}/provinces/{provinceId}/districts", (string code, int provinceId, int page = 1, int size = 20) =>
    FindProvince(code, provinceId) is { } p ? Page(p.Districts.Select(d => new { d.Id, d.Name }), page, size) : Results.NotFound());
app.MapGet("/v1/countries/{code}/provinces/{provinceId}/districts/{districtId}/wards", (string code, int provinceId, int districtId, int page = 1, int size = 20) =>
    FindDistrict(code, provinceId, districtId) is { } d ? Page(d.Wards.Select(w => new { w.Id, w.Name }), page, size) : Results.NotFound());

app.Run();

record Country(string Code, string Name, List<Province> Provinces);
record Province(int Id, string Name, List<District> Districts);
record District(int Id, string Name, List<Ward> Wards);
record Ward(int Id, string Name);
