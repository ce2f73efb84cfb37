// Prints the location of each ip given as an argument.
using System;
using Microsoft.Extensions.DependencyInjection;
using Telbeto.GeoIP.Abstraction;

var services = new ServiceCollection();
services.AddGeoIPClient(c =>
{
    c.Endpoint = Environment.GetEnvironmentVariable("GEOIP_ENDPOINT");
    c.IdpEndpoint = Environment.GetEnvironmentVariable("GEOIP_IDP_ENDPOINT");
    c.SecretFactory = _ => Environment.GetEnvironmentVariable("GEOIP_SECRET")!;
});
using var scope = services.BuildServiceProvider().CreateScope();
var provider = scope.ServiceProvider.GetRequiredService<IGeoIPProvider>();
foreach (var ip in args)
{
    var l = await provider.FindAsync(ip);
    Console.WriteLine(l == null ? $"{ip}: not found" : $"{ip}: {l.CountryCode} {l.City} {l.Latitude} {l.Longitude}");
}
