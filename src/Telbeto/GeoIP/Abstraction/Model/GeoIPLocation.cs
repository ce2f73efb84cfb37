namespace Telbeto.GeoIP.Abstraction.Model
{
    /// <summary>
    /// The location of an ip
    /// </summary>
    public class GeoIPLocation
    {
        /// <summary>
        /// The country code.
        /// </summary>
        public string? CountryCode { get; set; }

        /// <summary>
        /// The city name.
        /// </summary>
        public string? City { get; set; }

        /// <summary>
        /// The latitude in degrees.
        /// </summary>
        public double? Latitude { get; set; }

        /// <summary>
        /// The longitude in degrees.
        /// </summary>
        public double? Longitude { get; set; }
    }
}
