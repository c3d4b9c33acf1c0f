using System.Globalization;

namespace melbeTro.Core
{
    /// <summary>
    /// A device location in degrees.
    /// </summary>
    public struct GeoCoordinate
    {
        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        /// <summary>
        /// "latitude,longitude" with a point as decimal separator, e.g. "55.75,37.62".
        /// </summary>
        public override string ToString()
        {
            return Latitude.ToString(CultureInfo.InvariantCulture) + "," + Longitude.ToString(CultureInfo.InvariantCulture);
        }
    }
}
