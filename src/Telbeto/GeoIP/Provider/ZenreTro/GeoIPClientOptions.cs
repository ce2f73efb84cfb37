using System;

namespace Telbeto.GeoIP.Provider.ZenreTro
{
    /// <summary>
    /// Options for the GeoIPClient
    /// </summary>
    public class GeoIPClientOptions
    {
        /// <summary>
        /// Gets or sets the IDP endpoint.
        /// </summary>
        /// <value>
        /// The IDP endpoint.
        /// </value>
        public string? IdpEndpoint { get; set; }

        /// <summary>
        /// Gets or sets the API endpoint.
        /// </summary>
        /// <value>
        /// The API endpoint.
        /// </value>
        public string? Endpoint { get; set; }

        /// <summary>
        /// Gets or sets a factory to get the secret to access to the API.
        /// </summary>
        /// <value>
        /// The secret factory.
        /// </value>
        public Func<IServiceProvider, string>? SecretFactory { get; set; }

        /// <summary>
        /// Gets or sets a factory to get the access token to access to the API.
        /// </summary>
        /// <value>
        /// The access token factory.
        /// </value>
        public Func<IServiceProvider, string>? AccessTokenFactory { get; set; }
    }
}
