// Stand-in for the two servers the library talks to: the identity server's token endpoint and
// the GeoIP web service, whose data is ranges.csv.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;

var secret = Environment.GetEnvironmentVariable("GEOIP_SECRET");
var rows = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ranges.csv")).Select(l => l.Split(',')).ToDictionary(r => IPNetwork.Parse(r[0]));
var issued = new ConcurrentDictionary<string, bool>();
var app = WebApplication.Create(args);

app.MapPost("/connect/token", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    if (form["grant_type"] != "client_credentials" || form["client_id"] != "telbeto.api" || secret == null || form["client_secret"] != secret)
    {
        return Results.Json(new { error = "invalid_client" }, statusCode: 401);
    }

    var token = Guid.NewGuid().ToString("N");
    issued["Bearer " + token] = true;
    return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = 3600 });
});

app.MapGet("/geoip/{ip}", (string ip, HttpRequest request) =>
{
    if (!issued.ContainsKey(request.Headers.Authorization.ToString()))
    {
        return Results.Unauthorized();
    }

    var row = IPAddress.TryParse(ip, out var address) ? rows.FirstOrDefault(r => r.Key.Contains(address)).Value : null;
    return row == null ? Results.NotFound() : Results.Json(new
    {
        countryCode = row[1],
        city = row[2],
        latitude = double.Parse(row[3], CultureInfo.InvariantCulture),
        longitude = double.Parse(row[4], CultureInfo.InvariantCulture),
    });
});

app.Run();
