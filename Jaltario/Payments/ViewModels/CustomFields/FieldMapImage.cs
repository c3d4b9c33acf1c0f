/*
 * Builds a road-map image address from the Bing Maps imagery REST service, for either a street
 * address or a coordinate pair, at zoom 16 and the current map size. The URL is generated only
 * once, in the constructor, so later changes to MapWidth or MapHeight do not rebuild it. An empty
 * address or a null coordinate leaves Visible at its default and sets no URL.
 */
using Jaltario.Map;
using Jaltario.Core.Extensions;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldMapImage : FieldViewModel
    {
        /// <summary>
        /// Default image size in pixels, sent as mapSize=480,220.
        /// </summary>
        private int _mapWidth = 480;
        private int _mapHeight = 220;
        private string _mapImageUrl;
        private const string Host = "http://dev.virtualearth.net/REST/v1/Imagery/Map/Road";
        private const string Key = "YOUR_BING_MAPS_KEY";

        private const int _bingMapZoom = 16;

        public int MapWidth
        {
            get { return _mapWidth; }
            set
            {
                if (_mapWidth == value)
                {
                    return;
                }
                _mapWidth = value;
                NotifyOfPropertyChange(() => MapWidth);
            }

        }
        public int MapHeight
        {
            get { return _mapHeight; }
            set
            {
                if (_mapHeight == value)
                {
                    return;
                }
                _mapHeight = value;
                NotifyOfPropertyChange(() => MapHeight);
            }
        }
        public string MapImageUrl
        {
            get { return _mapImageUrl; }
            set {
                if (string.Equals(_mapImageUrl, value))
                {
                    return;
                }
                _mapImageUrl = value;
                NotifyOfPropertyChange(() => MapImageUrl);
            }

        }

        public FieldMapImage(string address)
        {
            if (string.IsNullOrEmpty(address)) return;
            Visible = true;
            GenerateUrl(address);
        }

        public FieldMapImage(Coordinate coordinate)
        {
            if (coordinate == null) return;
            Visible = true;
            // Latitude comes first, then longitude, joined by a comma and each formatted with
            // ToServerString.
            GenerateUrl($"{coordinate.Latitude.ToServerString()},{coordinate.Longitude.ToServerString()}");
        }
        private void GenerateUrl(string mapArea)
        {
            // Produces the host, then the area and zoom as path segments, then mapSize and the
            // fixed c and key query parameters.
            MapImageUrl = Host + $"/{mapArea}/{_bingMapZoom}?mapSize={MapWidth},{MapHeight}&c=ru&key={Key}";
            
        }
    }
}
