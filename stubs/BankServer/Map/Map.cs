// Stands in for the bank's geo service (https://geo1.bank.example/...: regions, cities, offices and
// ATMs), its partners service (.../partners/v2/...) and, as a plain stand-in, the outside geocoder
// the map's address search asks (GET /1.x/?geocode={city}, {text}). Everything is read from the
// data file's sections regions, cities, offices, atms, partnerCategories, partners, partnerOffices
// and addresses; places are ordered by their distance from the position the app sends.
using System.Globalization;
using System.Xml.Linq;
using Jaltario.Map;
using Jaltario.Common.Models;
using Windows.Devices.Geolocation;

namespace BankServer.Map
{
    /// <summary>An office or a device of the bank (data file: offices, atms).</summary>
    public sealed class Place
    {
        public long Id;
        /// <summary>branch, atm or ipk (the app's ObjType).</summary>
        public string Type;
        public string Name;
        public string Area;
        public string City;
        public string Street;
        public string House;
        public double Lat;
        public double Lon;
        public string WorkingTime;
        public string Phone;
        /// <summary>False for a device that does not work now.</summary>
        public bool Works = true;
    }

    /// <summary>A city (data file: cities) of a region (data file: regions).</summary>
    public sealed class City
    {
        public int Id;
        public int RegionId;
        public string Name;
        public double Lat;
        public double Lon;
    }

    /// <summary>A partner category; a subcategory names its parent.</summary>
    public sealed class PartnerCategory
    {
        public long Id;
        public long? ParentId;
        public string Name;
    }

    public sealed class PartnerEntry
    {
        public long Id;
        public string Name;
        public long CategoryId;
    }

    /// <summary>A partner's office at a place (data file: partnerOffices).</summary>
    public sealed class PartnerOfficeEntry
    {
        public long Id;
        public long PartnerId;
        public double Lat;
        public double Lon;
    }

    /// <summary>An address the geocoder finds (data file: addresses).</summary>
    public sealed class Address
    {
        public string City;
        public string Text;
        public double Lat;
        public double Lon;
    }

    public static class MapArea
    {
        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Erib.MapAt(app, bank, "/regions", false, call => new GeoObjectsResponse
            {
                // A region that is a city of its own (Москва, Санкт-Петербург) is left out: the app
                // puts these cities at the top of the list itself.
                Regions = bank.Section<List<GeoObject>>("regions").Where(r => !Cities(bank).Any(c => c.RegionId == r.Id && c.Name == r.Name)).ToList(),
            });
            Erib.Erib.MapAt(app, bank, "/cities", false, call => new GeoObjectsResponse
            {
                Cities = Cities(bank).Where(c => c.RegionId.ToString(CultureInfo.InvariantCulture) == call["region"]).Select(GeoObject).ToList(),
            });
            Erib.Erib.MapAt(app, bank, "/cities/search", false, call => new GeoObjectsResponse
            {
                Cities = Cities(bank).Where(c => Contains(c.Name, call["query"])).Select(GeoObject).ToList(),
            });

            Erib.Erib.MapAt(app, bank, "/geo-objects", false, call =>
            {
                var from = Point(call["lat"], call["lon"]);
                var kinds = new[] { call["atm"] == "1" ? "atm" : null, call["office"] == "1" ? "branch" : null, call["partner"] == "1" ? "ipk" : null };
                var places = (bank.Section<List<Place>>("offices") ?? new List<Place>())
                    .Concat(bank.Section<List<Place>>("atms") ?? new List<Place>())
                    .Where(p => kinds.Contains(p.Type))
                    .OrderBy(p => Km(from, p.Lat, p.Lon))
                    .Take(Count(call["count"]))
                    .ToList();
                return new CashmachineResponse
                {
                    Lat = from.Position.Latitude,
                    Lon = from.Position.Longitude,
                    Radius = places.Select(p => Km(from, p.Lat, p.Lon)).DefaultIfEmpty().Max(),
                    Cashmachines = places.Select(Cashmachine).ToArray(),
                };
            });

            Erib.Erib.MapAt(app, bank, "/partners/v2/categories", false, call =>
                Partners(new PartnersData { Categories = Categories(bank).Where(c => c.ParentId == null).Select(Category).ToList() }));
            Erib.Erib.MapAt(app, bank, "/partners/v2/categories/filter", false, call =>
            {
                var id = long.TryParse(call["id"], out var value) ? value : 0;
                var categories = Categories(bank);
                // The category's subcategories, and the partners of the category and of those under it.
                var under = new HashSet<long> { id };
                for (var added = true; added;)
                {
                    added = false;
                    foreach (var category in categories.Where(c => c.ParentId != null && under.Contains(c.ParentId.Value)))
                    {
                        added |= under.Add(category.Id);
                    }
                }
                return Partners(new PartnersData
                {
                    Categories = categories.Where(c => c.ParentId == id).Select(Category).ToList(),
                    Partners = PartnerList(bank).Where(p => under.Contains(p.CategoryId)).Select(p => new Partner { Id = p.Id, Name = p.Name }).ToList(),
                });
            });
            Func<Erib.Call, object> near = call =>
            {
                var from = Point(call["lat"], call["lon"]);
                var points = (bank.Section<List<PartnerOfficeEntry>>("partnerOffices") ?? new List<PartnerOfficeEntry>())
                    .GroupBy(o => (o.Lat, o.Lon))
                    .OrderBy(g => Km(from, g.Key.Lat, g.Key.Lon))
                    .Take(Count(call["count"]))
                    .Select(g => new PartnerPoint { Latitude = g.Key.Lat, Longitude = g.Key.Lon, PartnerOffices = g.Select(o => Office(bank, o, false)).ToList() })
                    .ToList();
                return Partners(new PartnersData { PartnerPoints = points });
            };
            Erib.Erib.MapAt(app, bank, "/partners/v2/points", false, near);
            Erib.Erib.MapAt(app, bank, "/partners/v2/points/top", false, near);
            Erib.Erib.MapAt(app, bank, "/partners/v2/partner", false, call => Partners(new PartnersData
            {
                Partners = PartnerList(bank).Where(p => p.Id.ToString(CultureInfo.InvariantCulture) == call["id"]).Select(p => new Partner { Id = p.Id, Name = p.Name }).ToList(),
            }));
            Erib.Erib.MapAt(app, bank, "/partners/v2/office", false, call => Partners(new PartnersData
            {
                Offices = (bank.Section<List<PartnerOfficeEntry>>("partnerOffices") ?? new List<PartnerOfficeEntry>())
                    .Where(o => o.Id.ToString(CultureInfo.InvariantCulture) == call["id"]).Select(o => Office(bank, o, true)).ToList(),
            }));

            // The geocoder: "{city}, {text}" finds the addresses of that city holding each word of the text.
            app.MapGet("/1.x/", (string geocode) =>
            {
                // The public geocoder also answers partial or loosely worded queries and ranks
                // what it finds; this stub returns only data-file addresses whose city equals the
                // text before the first comma (case aside) and whose text holds every later word,
                // and an empty collection when no comma is given.
                var parts = (geocode ?? string.Empty).Split(',', 2);
                var words = parts.Length < 2 ? Array.Empty<string>() : parts[1].Split(new[] { ' ', ',', '.' }, StringSplitOptions.RemoveEmptyEntries);
                XNamespace gml = "http://www.opengis.net/gml";
                var found = (bank.Section<List<Address>>("addresses") ?? new List<Address>())
                    .Where(a => string.Equals(a.City, parts[0].Trim(), StringComparison.OrdinalIgnoreCase) && words.All(w => Contains(a.Text, w)))
                    .Select(a => new XElement(gml + "featureMember",
                        new XElement("GeoObject",
                            new XElement("metaDataProperty", new XElement("GeocoderMetaData", new XElement("text", a.Text))),
                            new XElement("Point", new XElement("pos", $"{a.Lon.ToString(CultureInfo.InvariantCulture)} {a.Lat.ToString(CultureInfo.InvariantCulture)}")))));
                var reply = new XElement("ymaps", new XElement("GeoObjectCollection", found));
                return Results.Text(reply.ToString(SaveOptions.DisableFormatting), "application/xml; charset=utf-8");
            });
        }

        private static List<City> Cities(Bank bank) => bank.Section<List<City>>("cities") ?? new List<City>();

        private static List<PartnerCategory> Categories(Bank bank) => bank.Section<List<PartnerCategory>>("partnerCategories") ?? new List<PartnerCategory>();

        private static List<PartnerEntry> PartnerList(Bank bank) => bank.Section<List<PartnerEntry>>("partners") ?? new List<PartnerEntry>();

        private static GeoObject GeoObject(City city) => new GeoObject
        {
            Id = city.Id,
            Name = city.Name,
            Coordinate = new Coordinate { Latitude = city.Lat, Longitude = city.Lon },
        };

        private static Category Category(PartnerCategory category) => new Category { Id = category.Id, Name = category.Name };

        private static PartnerOffice Office(Bank bank, PartnerOfficeEntry office, bool withPoint)
        {
            var partner = PartnerList(bank).FirstOrDefault(p => p.Id == office.PartnerId);
            return new PartnerOffice
            {
                Id = office.Id,
                PartnerName = partner?.Name,
                Partners = partner == null ? new List<Partner>() : new List<Partner> { new Partner { Id = partner.Id, Name = partner.Name } },
                Points = withPoint ? new List<PartnerPoint> { new PartnerPoint { Latitude = office.Lat, Longitude = office.Lon } } : null,
            };
        }

        private static Cashmachine Cashmachine(Place place) => new Cashmachine
        {
            ObjType = Enum.Parse<ObjType>(place.Type),
            CompanyId = place.Id,
            Name = place.Name,
            Area = place.Area,
            Locality = place.City,
            Street = place.Street,
            House = place.House,
            WorkingTime = place.WorkingTime,
            Phone = place.Phone,
            Coordinate = new Coordinate { Latitude = place.Lat, Longitude = place.Lon },
            State = new State { OpCode = place.Works ? 1 : 0, Name = place.Works ? "active" : "inactive", Message = place.Works ? "Работает" : "Не работает" },
            Options = 1,
        };

        private static PartnersResponse Partners(PartnersData data) => new PartnersResponse { Data = data };

        private static Geopoint Point(string lat, string lon)
        {
            double.TryParse(lat, NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude);
            double.TryParse(lon, NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude);
            return latitude.CreateGeopoint(longitude);
        }

        private static double Km(Geopoint from, double lat, double lon) => Math.Round(from.HaversineKm(lat.CreateGeopoint(lon)), 3);

        private static int Count(string count) => int.TryParse(count, out var value) && value > 0 ? value : 50;

        private static bool Contains(string text, string part) =>
            !string.IsNullOrEmpty(part) && text != null && text.IndexOf(part.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0;
    }
}
