using System.Threading.Tasks;
using Telbeto.GeoIP.Abstraction.Model;

namespace Telbeto.GeoIP.Abstraction
{
    /// <summary>
    /// Finds the location of an ip
    /// </summary>
    public interface IGeoIPProvider
    {
        /// <summary>
        /// Find the geoip informations for an ip. <see langword="null"/> if not found
        /// </summary>
        Task<GeoIPLocation?> FindAsync(string ip);
    }
}
