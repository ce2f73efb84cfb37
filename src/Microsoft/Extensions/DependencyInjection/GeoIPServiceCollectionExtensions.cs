/*
 * Registers the scoped IGeoIPProvider and its named HTTP client. The client's base address is the
 * configured endpoint, and its requests get client-credential tokens from the identity endpoint.
 */
using System;
using Telbeto.GeoIP.Client;
using Telbeto.GeoIP.Provider.ZenreTro;
using Telbeto.Identity.TelbetoDelegatingHandlers.Credential;
using Telbeto.GeoIP.Abstraction;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class  GeoIPServiceCollectionExtensions
    {
        /// <summary>
        /// Add a new GeoIP client to the IoC
        /// </summary>
        public static IServiceCollection AddGeoIPClient(this IServiceCollection services, Action<GeoIPClientOptions> conf)
        {

            var configuration = new GeoIPClientOptions();
            // The options are filled once, here. The lambdas below capture this instance and read
            // it when a client is built.
            conf(configuration);

            services.AddScoped<IGeoIPProvider, TelbetoGeoIPProvider>();
            services.AddHttpClient("TelbetoGeoIPProvider", (sp, cli) =>
            {
                // A null Endpoint fails only when the client is first created, not during
                // registration.
                cli.BaseAddress = new Uri(configuration.Endpoint!);
            })
            .AddIdpClientCredentialHandler(c =>
            {
                c.UseCache = true;
                c.Source = configuration.IdpEndpoint;
                // The client id is fixed; only the source and factories come from the options.
                c.ClientId = "telbeto.api";
                c.SecretFactory = configuration.SecretFactory;
                c.AccessTokenFactory  = configuration.AccessTokenFactory;
            });

            return services;
        }
    }
}
