/*
 * Wraps the platform Geolocator as the app's location service. Start and Stop attach and detach
 * the position and status handlers. Each position event caches the point, completes a one-time
 * signal, raises PositionChanged and, until one is found, looks up the country code. GetPosition
 * races a fresh one-shot fix against that signal. CheckPermission and GetStatus read the last
 * status seen, which changes only while the handlers are attached.
 */
using Windows.Devices.Geolocation;
using Windows.Services.Maps;
using Jaltario.Core;
using Jaltario.Core.Services;
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using PositionStatus = Jaltario.Core.PositionStatus;
using PositionChangedEventArgs = Jaltario.Core.PositionChangedEventArgs;
using StatusChangedEventArgs = Jaltario.Core.StatusChangedEventArgs;

namespace Jaltario.Common
{
    public class GeoInfoService : IGeoInfoService
    {
        private const int IntervalSecCount = 5;
        private bool _isStart;
        private readonly Geolocator _geolocator;
        /// <summary>
        /// Completed by the first position event and never reset, so once any event has arrived its
        /// task stays completed.
        /// </summary>
        private readonly TaskCompletionSource<InnerGeopoint> _lastValueCompletion;
        private InnerGeopoint _lastGeoposition;
        private PositionStatus _lastStatus;

        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        public event EventHandler<StatusChangedEventArgs> StatusChanged;

        public string CountryCode { get; private set; }

        public GeoInfoService()
        {
            MapService.ServiceToken = "YOUR_MAP_SERVICE_TOKEN";

            // ReportInterval is in milliseconds, so events arrive at most about every five
            // seconds.
            _geolocator = new Geolocator
            {
                DesiredAccuracy = PositionAccuracy.High,
                MovementThreshold = 1,
                ReportInterval = 5000,
                DesiredAccuracyInMeters = 1
            };
            // The cast maps the platform status to the app's enum by numeric value; this is the
            // status used until a StatusChanged event arrives.
            _lastStatus = (PositionStatus)_geolocator.LocationStatus;
            _lastValueCompletion = new TaskCompletionSource<InnerGeopoint>();
        }

        /// <summary>
        /// Calling this more than once has no further effect, so handlers are attached at most
        /// once.
        /// </summary>
        public void Start()
        {
            if (_isStart)
            {
                return;
            }

            _isStart = true;
            _geolocator.PositionChanged += GeolocatorPositionChanged;
            _geolocator.StatusChanged += GeolocatorStatusChanged;
        }

        public void Stop()
        {
            if (!_isStart)
            {
                return;
            }

            _isStart = false;
            _geolocator.PositionChanged -= GeolocatorPositionChanged;
            _geolocator.StatusChanged -= GeolocatorStatusChanged;
        }

        public bool CheckPermission()
        {
            return _lastStatus != PositionStatus.Disabled && _lastStatus != PositionStatus.NotAvailable;
        }

        /// <summary>
        /// Waits for either a fresh fix or the first event-driven fix, then returns the fresh fix
        /// if it arrived first, else the cached point; this is null if neither yielded a position.
        /// </summary>
        public async Task<InnerGeopoint> GetPosition()
        {
            // The position events are what fill the cached point, so they must be listened to.
            Start();
            // GetGeopositionAsync failures are logged here, and the method falls back to the
            // cached point.
            try
            {
                var geopositionTask = _geolocator.GetGeopositionAsync().AsTask();
                // Once the first event has completed the signal, WhenAny returns it at once unless
                // the one-shot fix has already finished. In that case the cached point is returned
                // without waiting for a fresh fix.
                var completed = await Task.WhenAny(geopositionTask, _lastValueCompletion.Task);
                if (completed == geopositionTask)
                {
                    // If the fresh fix has no point, the method falls through to the cached point.
                    var point = (await geopositionTask)?.Coordinate?.Point;
                    if (point != null)
                    {
                        return new InnerGeopoint(point.Position.Latitude, point.Position.Longitude);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Debug("GeoInfoService.GetPosition", e);
            }

            return _lastGeoposition;
        }

        public PositionStatus GetStatus()
        {
            return _lastStatus;
        }

        private void GeolocatorStatusChanged(Geolocator sender, Windows.Devices.Geolocation.StatusChangedEventArgs args)
        {
            // Updates the cached status before raising the event, so GetStatus and CheckPermission
            // already agree with the new value when handlers run.
            _lastStatus = (PositionStatus)args.Status;
            StatusChanged.SafeRaise(this, new StatusChangedEventArgs(_lastStatus));
        }

        private async void GeolocatorPositionChanged(Geolocator sender, Windows.Devices.Geolocation.PositionChangedEventArgs args)
        {
            var position = args.Position?.Coordinate?.Point;
            if (position == null)
            {
                return;
            }
            // Listeners are raised after the cache and signal are set, so a waiting GetPosition
            // sees the same point.
            _lastGeoposition = new InnerGeopoint(position.Position.Latitude, position.Position.Longitude);
            _lastValueCompletion.TrySetResult(_lastGeoposition);
            PositionChanged.SafeRaise(this, new PositionChangedEventArgs(_lastGeoposition));

            UpdateCountryCode(position);
        }

        private async void UpdateCountryCode(Geopoint point)
        {
            // The country is resolved only once; after a non-empty code is found, later positions
            // skip the reverse lookup.
            if (!string.IsNullOrEmpty(CountryCode))
            {
                return;
            }
            try
            {
                var foundLocationsResult = await MapLocationFinder.FindLocationsAtAsync(point);
                var locations = foundLocationsResult?.Locations;
                // Takes the first location found; with no result the code stays null and the
                // lookup is tried again on the next position event.
                CountryCode = locations?.FirstOrDefault()?.Address?.CountryCode;
            }
            catch
            {
                // ignored
            }
        }
    }
}
