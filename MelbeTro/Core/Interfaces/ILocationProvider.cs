namespace melbeTro.Core.Interfaces
{
    public interface ILocationProvider
    {
        /// <summary>
        /// Null when the location is unknown.
        /// </summary>
        GeoCoordinate? GetCurrentLocation();
    }
}
