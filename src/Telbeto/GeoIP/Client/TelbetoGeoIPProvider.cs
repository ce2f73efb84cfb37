/*
 * Fetches the location of an IP address from a remote service and returns null when the service
 * answers with a non-success status. FindAsync gets its HTTP client by name from the factory, so
 * the base address and credential handler come from the AddGeoIPClient registration.
 */
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Telbeto.GeoIP.Abstraction;
using Telbeto.GeoIP.Abstraction.Model;

namespace Telbeto.GeoIP.Client
{

    /// <summary>
    /// Implementation of the geoip interface from the Telbeto geoip services
    /// </summary>
    public class TelbetoGeoIPProvider : IGeoIPProvider
    {

        private readonly IHttpClientFactory _httpClientFactory;

        /// <summary>
        /// Initialize the client for the geoip provider
        /// </summary>
        public TelbetoGeoIPProvider(IHttpClientFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory;
        }



        private static readonly JsonSerializerOptions JsonOption = new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        };


        /// <summary>
        /// Find the geoip informations for an ip. <see langword="null"/> if not found
        /// </summary>
        public async Task<GeoIPLocation?> FindAsync(string ip)
        {

            // This name must match the one registered in AddGeoIPClient. Otherwise the factory
            // returns a client without that base address or token handler.
            using var http = this._httpClientFactory.CreateClient("TelbetoGeoIPProvider");

            // The ip is a relative URI resolved against the base address. If the base lacks a
            // trailing slash, its last path segment is replaced.
            var httpResponse = await http.GetAsync(ip);

            if (!httpResponse.IsSuccessStatusCode)
            {
                // Any non-success status, such as 404 or 500, is reported as null, the same as not
                // found.
                return null;
            }

            var content = await httpResponse.Content.ReadAsStringAsync();

            // Properties are matched with camelCase names, and a literal JSON null body yields
            // null.
            return JsonSerializer.Deserialize<GeoIPLocation>(content, JsonOption);


        }
    }
}
