// Plain stand-ins for the WinRT devices: Windows.Devices.Geolocation (a position source that reports
// the location given in JALTARIO_LOCATION="lat,lon", else no location), Windows.Devices.Enumeration
// (no cameras), Windows.Media.Capture (no capture device) and Windows.Services.Maps (no map service).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Devices.Geolocation
{
    public enum PositionAccuracy
    {
        Default = 0,
        High = 1
    }

    public enum PositionStatus
    {
        Ready = 0,
        Initializing = 1,
        NoData = 2,
        Disabled = 3,
        NotInitialized = 4,
        NotAvailable = 5
    }

    public enum AltitudeReferenceSystem
    {
        Unspecified = 0,
        Terrain = 1,
        Ellipsoid = 2,
        Geoid = 3,
        Surface = 4
    }

    public struct BasicGeoposition
    {
        public double Latitude;
        public double Longitude;
        public double Altitude;
    }

    public sealed class Geopoint
    {
        public Geopoint(BasicGeoposition position)
        {
            Position = position;
        }

        public Geopoint(BasicGeoposition position, AltitudeReferenceSystem altitudeReferenceSystem)
        {
            Position = position;
            AltitudeReferenceSystem = altitudeReferenceSystem;
        }

        public BasicGeoposition Position { get; }

        public AltitudeReferenceSystem AltitudeReferenceSystem { get; }
    }

    public sealed class Geocoordinate
    {
        internal Geocoordinate(BasicGeoposition position, double accuracy)
        {
            Point = new Geopoint(position);
            Accuracy = accuracy;
            Timestamp = DateTimeOffset.Now;
        }

        public Geopoint Point { get; }
        public double Latitude => Point.Position.Latitude;
        public double Longitude => Point.Position.Longitude;
        public double Accuracy { get; }
        public DateTimeOffset Timestamp { get; }
    }

    public sealed class Geoposition
    {
        internal Geoposition(Geocoordinate coordinate)
        {
            Coordinate = coordinate;
        }

        public Geocoordinate Coordinate { get; }
    }

    public sealed class PositionChangedEventArgs
    {
        internal PositionChangedEventArgs(Geoposition position)
        {
            Position = position;
        }

        public Geoposition Position { get; }
    }

    public sealed class StatusChangedEventArgs
    {
        internal StatusChangedEventArgs(PositionStatus status)
        {
            Status = status;
        }

        public PositionStatus Status { get; }
    }

    /// <summary>
    /// The device's position source. Here the position is the one set in JALTARIO_LOCATION
    /// ("55.75,37.61"); without it location is not available and a position request fails.
    /// </summary>
    public sealed class Geolocator
    {
        private TypedEventHandler<Geolocator, PositionChangedEventArgs> _positionChanged;

        /// <summary>Subscribers not yet handed their first fix.</summary>
        private readonly List<TypedEventHandler<Geolocator, PositionChangedEventArgs>> _awaitingFix = new List<TypedEventHandler<Geolocator, PositionChangedEventArgs>>();

        /// <summary>
        /// DesiredAccuracy, DesiredAccuracyInMeters, MovementThreshold and ReportInterval are only
        /// stored in this stub and nothing shown reads them. The WinRT Geolocator uses them to
        /// choose its position source and how often PositionChanged fires.
        /// </summary>
        public PositionAccuracy DesiredAccuracy { get; set; }

        public uint? DesiredAccuracyInMeters { get; set; }

        public double MovementThreshold { get; set; }

        public uint ReportInterval { get; set; }

        public PositionStatus LocationStatus => Configured().HasValue ? PositionStatus.Ready : PositionStatus.NotAvailable;

        /// <summary>
        /// A new subscriber gets the current position soon, as a device reports its first fix, and
        /// at the latest before a position request completes.
        /// </summary>
        public event TypedEventHandler<Geolocator, PositionChangedEventArgs> PositionChanged
        {
            // Each subscriber gets at most one fix, handed on a pool thread, whereas the WinRT
            // Geolocator keeps raising PositionChanged as the device moves. A subscriber added
            // while JALTARIO_LOCATION is unset or unparsable is never handed a fix, even if the
            // variable is set later.
            add
            {
                _positionChanged += value;
                if (Configured().HasValue)
                {
                    lock (_awaitingFix)
                        _awaitingFix.Add(value);
                    Task.Run(() => HandFix(value));
                }
            }
            remove
            {
                _positionChanged -= value;
                lock (_awaitingFix)
                    _awaitingFix.Remove(value);
            }
        }

        /// <summary>
        /// This stub never raises StatusChanged, unlike WinRT, which reports status changes such as
        /// Initializing, Ready and Disabled.
        /// </summary>
        public event TypedEventHandler<Geolocator, StatusChangedEventArgs> StatusChanged;

        public IAsyncOperation<Geoposition> GetGeopositionAsync()
        {
            return AsyncOps.Run(() =>
            {
                var position = Configured();
                if (!position.HasValue)
                    throw new UnauthorizedAccessException("Location is not available on this device.");
                lock (_awaitingFix)
                    foreach (var subscriber in _awaitingFix.ToArray())
                        HandFix(subscriber);
                return Make(position.Value);
            });
        }

        private void HandFix(TypedEventHandler<Geolocator, PositionChangedEventArgs> subscriber)
        {
            // Handed under the lock, so a request waits for a fix being handed to finish.
            lock (_awaitingFix)
            {
                var position = Configured();
                if (_awaitingFix.Remove(subscriber) && position.HasValue)
                    subscriber(this, new PositionChangedEventArgs(Make(position.Value)));
            }
        }

        /// <summary>
        /// Both maximumAge and timeout are ignored here. The WinRT overload uses them to accept a
        /// cached fix and to give up once the timeout passes.
        /// </summary>
        public IAsyncOperation<Geoposition> GetGeopositionAsync(TimeSpan maximumAge, TimeSpan timeout)
        {
            return GetGeopositionAsync();
        }

        /// <summary>
        /// Every fix reports a fixed accuracy of 10 metres and an altitude of 0, because Configured
        /// never sets Altitude, while a real device reports what it measured.
        /// </summary>
        private static Geoposition Make(BasicGeoposition position)
        {
            return new Geoposition(new Geocoordinate(position, 10));
        }

        private static BasicGeoposition? Configured()
        {
            var text = Environment.GetEnvironmentVariable("JALTARIO_LOCATION");
            if (string.IsNullOrEmpty(text))
                return null;
            var parts = text.Split(',');
            double latitude, longitude;
            if (parts.Length != 2
                || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
                return null;
            return new BasicGeoposition { Latitude = latitude, Longitude = longitude };
        }
    }
}

namespace Windows.Devices.Enumeration
{
    public enum DeviceClass
    {
        All = 0,
        AudioCapture = 1,
        AudioRender = 2,
        PortableStorageDevice = 3,
        VideoCapture = 4,
        ImageScanner = 5,
        Location = 6
    }

    public enum Panel
    {
        Unknown = 0,
        Front = 1,
        Back = 2,
        Top = 3,
        Bottom = 4,
        Left = 5,
        Right = 6
    }

    public sealed class EnclosureLocation
    {
        public Panel Panel { get; set; }
        public bool InDock { get; set; }
        public bool InLid { get; set; }
    }

    public sealed class DeviceInformation
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsEnabled { get; set; }
        public EnclosureLocation EnclosureLocation { get; set; }

        /// <summary>
        /// No devices of any class are attached here.
        /// </summary>
        public static IAsyncOperation<IReadOnlyList<DeviceInformation>> FindAllAsync(DeviceClass deviceClass)
        {
            return AsyncOps.Result<IReadOnlyList<DeviceInformation>>(new List<DeviceInformation>());
        }
    }
}

namespace Windows.Media.Capture
{
    public enum StreamingCaptureMode
    {
        AudioAndVideo = 0,
        Audio = 1,
        Video = 2
    }

    public enum PhotoCaptureSource
    {
        Auto = 0,
        VideoPreview = 1,
        Photo = 2
    }

    public sealed class MediaCaptureInitializationSettings
    {
        public StreamingCaptureMode StreamingCaptureMode { get; set; }
        public PhotoCaptureSource PhotoCaptureSource { get; set; }
        public string VideoDeviceId { get; set; }
        public string AudioDeviceId { get; set; }
    }

    /// <summary>
    /// There is no camera here, so initialization fails as on a device without one.
    /// </summary>
    public sealed partial class MediaCapture : IDisposable
    {
        public IAsyncAction InitializeAsync()
        {
            return InitializeAsync(new MediaCaptureInitializationSettings());
        }

        public IAsyncAction InitializeAsync(MediaCaptureInitializationSettings mediaCaptureInitializationSettings)
        {
            return AsyncOps.Action(() => throw new UnauthorizedAccessException("No capture devices are available."));
        }

        public void Dispose()
        {
        }
    }
}

namespace Windows.Services.Maps
{
    using global::Windows.Devices.Geolocation;

    public enum MapLocationFinderStatus
    {
        Success = 0,
        UnknownError = 1,
        InvalidCredentials = 2,
        BadLocation = 3,
        IndexFailure = 4,
        NetworkFailure = 5,
        NotSupported = 6
    }

    public static class MapService
    {
        /// <summary>
        /// The token is only stored here and no lookup reads it, while the real map services use it
        /// to authorize their requests.
        /// </summary>
        public static string ServiceToken { get; set; }
    }

    public sealed class MapAddress
    {
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string Town { get; set; }
        public string Street { get; set; }
        public string StreetNumber { get; set; }
    }

    public sealed class MapLocation
    {
        public Geopoint Point { get; set; }
        public MapAddress Address { get; set; }
        public string DisplayName { get; set; }
    }

    public sealed class MapLocationFinderResult
    {
        internal MapLocationFinderResult(MapLocationFinderStatus status)
        {
            Status = status;
            Locations = new List<MapLocation>();
        }

        public IReadOnlyList<MapLocation> Locations { get; }
        public MapLocationFinderStatus Status { get; }
    }

    /// <summary>
    /// No map service is reachable here: lookups end with a network failure and no locations.
    /// </summary>
    public static class MapLocationFinder
    {
        public static IAsyncOperation<MapLocationFinderResult> FindLocationsAtAsync(Geopoint queryPoint)
        {
            return AsyncOps.Result(new MapLocationFinderResult(MapLocationFinderStatus.NetworkFailure));
        }
    }
}
