using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Jaltario.Core;
using Windows.Devices.Geolocation;

namespace Jaltario.Map
{
    /// <summary>
    /// Широта и долгота геообъекта
    /// </summary>
    public class Coordinate
    {
        [XmlElement("latitude")]
        public double Latitude { get; set; }

        [XmlElement("longitude")]
        public double Longitude { get; set; }
    }

    /// <summary>
    /// Регион или город
    /// </summary>
    public class GeoObject
    {
        [XmlElement("id")]
        public int Id { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("coordinate")]
        public Coordinate Coordinate { get; set; }
    }

    /// <summary>
    /// Найденный геокодером адрес
    /// </summary>
    public class SearchResult
    {
        public string Title { get; set; }

        public Geopoint Location { get; set; }
    }

    /// <summary>
    /// Категория партнёров
    /// </summary>
    public class Category
    {
        [XmlElement("id")]
        public long Id { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Партнёр банка
    /// </summary>
    public class Partner
    {
        [XmlElement("id")]
        public long Id { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Офис партнёра; его точки на карте лежат в Points
    /// </summary>
    public class PartnerOffice
    {
        [XmlElement("id")]
        public long Id { get; set; }

        [XmlElement("partnerName")]
        public string PartnerName { get; set; }

        [XmlArray("partners")]
        [XmlArrayItem("partner")]
        public List<Partner> Partners { get; set; }

        [XmlArray("points")]
        [XmlArrayItem("point")]
        public List<PartnerPoint> Points { get; set; }
    }

    /// <summary>
    /// Точка на карте с офисами партнёров, находящимися в ней
    /// </summary>
    public class PartnerPoint
    {
        [XmlElement("latitude")]
        public double Latitude { get; set; }

        [XmlElement("longitude")]
        public double Longitude { get; set; }

        [XmlArray("offices")]
        [XmlArrayItem("office")]
        public List<PartnerOffice> PartnerOffices { get; set; } = new List<PartnerOffice>();
    }

    /// <summary>
    /// The arguments and the result of the last partner query.
    /// </summary>
    public class PartnersLastQuery
    {
        private readonly int _count;
        private readonly double _lat;
        private readonly double _lon;

        public PartnersLastQuery(int count, double lat, double lon, List<PartnerPoint> partnersList)
        {
            _count = count;
            _lat = lat;
            _lon = lon;
            PartnersList = partnersList;
        }

        public List<PartnerPoint> PartnersList { get; }

        public bool IsValuesEquals(int count, double lat, double lon)
        {
            return _count == count && _lat.Equals(lat) && _lon.Equals(lon);
        }
    }

    /// <summary>
    /// A pin on the map holding one or more objects at one place; merged pins hold several.
    /// </summary>
    public class BasePushPin<T>
    {
        public BasePushPin()
        {
            ObjectsList = new List<T>();
        }

        public BasePushPin(double lat, double lon, T obj)
        {
            Location = lat.CreateGeopoint(lon);
            ObjectsList = new List<T> { obj };
            DistanceInt = int.MaxValue;
        }

        /// <summary>
        /// The copy has its own object list, so merging into it leaves the original pin as it was.
        /// </summary>
        public BasePushPin(BasePushPin<T> copy)
        {
            Location = copy.Location;
            ObjectsList = new List<T>(copy.ObjectsList);
            DistanceInt = copy.DistanceInt;
        }

        public Geopoint Location { get; set; }

        public List<T> ObjectsList { get; }

        /// <summary>
        /// Distance in metres from the point given to CalculateDistance; Int32.MaxValue while it
        /// cannot be computed.
        /// </summary>
        public int DistanceInt { get; private set; }

        /// <summary>
        /// Distance for display: metres under a kilometre, else kilometres with one decimal; empty while unknown.
        /// </summary>
        public string Distance => DistanceInt == int.MaxValue || DistanceInt <= 0
            ? string.Empty
            : DistanceInt < 1000
                ? $"{DistanceInt} м"
                : $"{DistanceInt / 1000.0:0.#} км";

        public void CalculateDistance(Geopoint from)
        {
            DistanceInt = from == null || Location == null
                ? int.MaxValue
                : (int)Math.Round(Location.HaversineKm(from) * 1000);
        }
    }

    public static class GeopointExtensions
    {
        private const double EarthRadiusKm = 6371.0;

        public static Geopoint CreateGeopoint(this double latitude, double longitude)
        {
            return new Geopoint(new BasicGeoposition { Latitude = latitude, Longitude = longitude });
        }

        public static Geopoint CreateGeopoint(this InnerGeopoint point)
        {
            return point.Latitude.CreateGeopoint(point.Longitude);
        }

        public static InnerGeopoint CreateInnerGeopoint(this Geopoint point)
        {
            return new InnerGeopoint { Latitude = point.Position.Latitude, Longitude = point.Position.Longitude };
        }

        /// <summary>
        /// Great-circle distance in kilometres.
        /// </summary>
        public static double HaversineKm(this Geopoint from, Geopoint to)
        {
            var lat1 = ToRadians(from.Position.Latitude);
            var lat2 = ToRadians(to.Position.Latitude);
            var dLat = lat2 - lat1;
            var dLon = ToRadians(to.Position.Longitude - from.Position.Longitude);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EarthRadiusKm * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
