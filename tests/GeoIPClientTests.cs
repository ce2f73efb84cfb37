using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Telbeto.GeoIP.Abstraction;
using Xunit;

namespace Telbeto.GeoIP.Tests
{
    public class GeoIPClientTests
    {
        private static IGeoIPProvider Provider(string secret)
        {
            Environment.SetEnvironmentVariable("GEOIP_SECRET", "s3cret");
            var server = new WebApplicationFactory<Program>().Server;
            var services = new ServiceCollection().AddGeoIPClient(c =>
            {
                c.Endpoint = "http://localhost/geoip/";
                c.IdpEndpoint = "http://localhost/connect/token";
                c.SecretFactory = _ => secret;
            });
            services.AddHttpClient("TelbetoGeoIPProvider").ConfigurePrimaryHttpMessageHandler(server.CreateHandler);
            return services.BuildServiceProvider().CreateScope().ServiceProvider.GetRequiredService<IGeoIPProvider>();
        }

        [Fact]
        public async Task FindAsync_GetsLocationWithFetchedToken()
        {
            var provider = Provider("s3cret");
            var location = await provider.FindAsync("192.0.2.7");
            Assert.Equal("Paris", location!.City);
            Assert.Equal(48.85, location.Latitude);
            Assert.Null(await provider.FindAsync("8.8.8.8"));
        }

        [Fact]
        public Task FindAsync_ThrowsWhenSecretIsRefused() => Assert.ThrowsAsync<HttpRequestException>(() => Provider("wrong").FindAsync("192.0.2.7"));
    }
}
