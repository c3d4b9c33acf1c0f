/*
 * Location provider that never has a position: every call returns null.
 */
using melbeTro.Core.Interfaces;

namespace melbeTro.Core.DefaultImplementations
{
    public class EmptylocationProvider : ILocationProvider
    {
        public GeoCoordinate? GetCurrentLocation()
        {
            return null;
        }
    }
}
