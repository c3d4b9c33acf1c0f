/*
 * Keeps a map's pushpins in step with the part of the map the user is looking at. Pins come from
 * the abstract LoadPins, loaded around MapCenter one load at a time. Center and zoom changes are
 * debounced by a timer and then judged on the UI thread: the span between two screen offsets is
 * compared with LastRadius, and the result hides the pins with a zoom-in message, reloads them, or
 * merges nearby pins before UpdateMapPins. The user's position comes from the geo service while
 * the view is active, and it is saved to settings on deactivation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Extensions;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Map;
using Windows.Devices.Geolocation;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Maps;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using PositionStatus = Jaltario.Core.PositionStatus;
using PositionChangedEventArgs = Jaltario.Core.PositionChangedEventArgs;

namespace Jaltario.ViewModels
{
    /// <summary>
    /// MapStateChanged builds merged pins through Activator.CreateInstance, so T also needs a
    /// public constructor whose single parameter accepts an existing T.
    /// </summary>
    public abstract class BaseMapViewModel<T, TY> : PopupLoadingViewModel where T : BasePushPin<TY>
    {
        protected const int MetersInKilometer = 1000;

        protected const int MaxRadius = 100; 

        const int DefaultZoomLevel = 15;
        /// <summary>
        /// Debounce delay in milliseconds used by DelayMapStateChanged.
        /// </summary>
        const int StateChangedInterval = 500;

        private readonly IGeoInfoService _geoInfoService;
        private readonly IAppSettings _appSettings;
        /// <summary>
        /// One-shot debounce timer. Every center or zoom change restarts it, so MapStateChanged
        /// runs once, 500 ms after the last change, passed from a thread-pool thread to the UI thread.
        /// </summary>
        private readonly Timer _mapUpdateTimer;
        protected readonly IMessageDialogService _messageDialogService;

        private MapControl _map;

        /// <summary>
        /// Span limit in kilometers. MapStateChanged compares it with both the measured span and
        /// the distance moved since the last load, and it starts at 0.
        /// </summary>
        protected double LastRadius;
        /// <summary>
        /// Zoom level of the last clustering pass. InternalLoad sets it to 0, so the next pass
        /// reclusters unless ZoomLevel is within 0.01 of 0.
        /// </summary>
        private double _lastZoomLevel;
        /// <summary>
        /// Center captured when the most recent load began, used to decide whether the view has
        /// moved far enough to reload.
        /// </summary>
        private Geopoint _lastCenter;
        /// <summary>
        /// True while pins are hidden because the view is too wide. It limits the hide and the
        /// message to once per zoom-out, and the restore to once per zoom-in.
        /// </summary>
        private bool _isMapHidden;
        private Geopoint _userPosition;
        private Geopoint _mapCenter;
        private double _zoomLevel;
        private List<T> _pushpins;
        protected BitmapCache CacheMode;
        private Image _userPositionImage;
        private bool _isPinsLoading;
        /// <summary>
        /// Set when InternalLoad is called during a load; several such calls collapse into one
        /// follow-up load.
        /// </summary>
        private bool _isReloadPending;

        protected abstract MapControl GetMapControl();
        protected abstract void UpdateMapPins(List<T> pins);
        protected abstract void HideMapPins();
        protected abstract Task<List<T>> LoadPins();

        protected MapControl Map
        {
            get
            {
                // Created on first read and cached. MapStateChanged reads _map directly, so Map
                // must have been read before the first timer tick; AddMapsChildren reads it during
                // OnInitialize.
                return _map ?? (_map = GetMapControl());
            }
        }

        public Geopoint UserPosition
        {
            get { return _userPosition; }
            set
            {
                if (Equals(_userPosition, value))
                {
                    return;
                }
                _userPosition = value;
                NotifyOfPropertyChange("UserPosition");
            }
        }

        public Geopoint MapCenter
        {
            get { return _mapCenter; }
            set
            {
                if (Equals(_mapCenter, value))
                {
                    return;
                }
                _mapCenter = value;
                OnMapCenterChanged();
                NotifyOfPropertyChange("MapCenter");
            }
        }

        public double ZoomLevel
        {
            get { return _zoomLevel; }
            set
            {
                if (_zoomLevel == value)
                {
                    return;
                }
                _zoomLevel = value;
                OnZoomLevelChanged();
                NotifyOfPropertyChange("ZoomLevel");
            }
        }

        public List<T> Pushpins
        {
            get { return _pushpins; }
            private set
            {
                if (Equals(_pushpins, value))
                {
                    return;
                }
                _pushpins = value;
                NotifyOfPropertyChange("Pushpins");
            }
        }

        public bool IsPinsLoading
        {
            get { return _isPinsLoading; }
            set
            {
                if (_isPinsLoading == value)
                {
                    return;
                }
                _isPinsLoading = value;
                NotifyOfPropertyChange("IsPinsLoading");
            }
        }

        protected BaseMapViewModel(IGeoInfoService geoInfoService, IAppSettings appSettings, IMessageDialogService messageDialogService)
        {
            _geoInfoService = geoInfoService;
            _appSettings = appSettings;

            _messageDialogService = messageDialogService;

            // Set before the timer exists. This works because Pushpins is still null, so
            // OnZoomLevelChanged does not reach DelayMapStateChanged.
            ZoomLevel = DefaultZoomLevel;
            // Created disarmed, with infinite due time and period, until DelayMapStateChanged arms
            // it.
            _mapUpdateTimer = new Timer(UpdateTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            CacheMode = new BitmapCache();

            // Starts from the position saved on the last deactivation, so loading can begin before
            // a fresh fix arrives. _lastCenter matches it so that movement is measured from here.
            MapCenter = _appSettings.LastKnowUserPosition.CreateGeopoint();
            _lastCenter = MapCenter;
            InternalLoad();

            // LocateMapCenter is async. When a position arrives it recenters and calls
            // InternalLoad, and that call queues behind the first load if the first load is still
            // running.
            LocateMapCenter();
            
            AddMapsChildren();
        }

        protected virtual void AddMapsChildren()
        {
            _userPositionImage = new Image
            {
                Width = 16,
                Height = 16,
                Opacity = 0,
                CacheMode = CacheMode,
                Source = new BitmapImage(new Uri("ms-appx:///Resources/Images/Cashpoints/position.png"))
            };
            // Anchor (0.5, 0.5) centers the 16x16 marker on its location. The marker stays at
            // opacity 0 until OnPositionChanged has a position.
            MapControl.SetNormalizedAnchorPoint(_userPositionImage, new Point(0.5, 0.5));
            Map.Children.Add(_userPositionImage);

            // Shows the marker at once if a position arrived before the image existed.
            OnPositionChanged();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            _geoInfoService.PositionChanged += GeoInfoServiceOnPositionChanged;
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // Disarms any pending debounce so that no map pass runs while inactive.
            _mapUpdateTimer.Change(Timeout.Infinite, Timeout.Infinite);
            _geoInfoService.PositionChanged -= GeoInfoServiceOnPositionChanged;
            // Falls back to MapCenter when no position fix was received.
            _appSettings.LastKnowUserPosition = (UserPosition ?? MapCenter).CreateInnerGeopoint();
        }

        protected virtual void OnPositionChanged()
        {
            if (UserPosition != null && _userPositionImage != null)
            {
                _userPositionImage.Opacity = 1;
                MapControl.SetLocation(_userPositionImage, UserPosition);
            }
        }

        private void GeoInfoServiceOnPositionChanged(object sender, PositionChangedEventArgs e)
        {
            // UserPosition is set on the thread that raised the event; only the marker update is
            // sent to the UI thread.
            UserPosition = e.Position.CreateGeopoint();
            Execute.OnUIThread(OnPositionChanged);
        }

        public void OnMapCenterChanged()
        {
            // Pushpins is null until the first load completes, so earlier center and zoom changes
            // schedule nothing. InternalLoad schedules a pass itself.
            if (Pushpins != null)
            {
                DelayMapStateChanged();
            }
        }

        public void OnZoomLevelChanged()
        {
            if (Pushpins != null)
            {
                DelayMapStateChanged();
            }
        }

        void DelayMapStateChanged()
        {
            _mapUpdateTimer.Change(StateChangedInterval, Timeout.Infinite);
        }

        protected virtual void ShowNeedToZoomINMessage()
        {
            _messageDialogService.ShowMessage(LocalizeStrings.Get("Для данного масштаба банкоматы не отображаются. Для просмотра банкоматов необходимо увеличить масштаб карты либо воспользоваться поиском."));
        }

        private void UpdateTimerCallback(object timerState)
        {
            Execute.OnUIThread(() =>
            {
                try
                {
                    // Runs on the UI thread, where the map control can be read. Exceptions are
                    // swallowed so that a failure here does not end the process.
                    MapStateChanged();
                }
                catch
                {
                }
            });
        }

        private void MapStateChanged()
        {
            if (Pushpins == null)
            {
                return;
            }

            Geopoint lt;
            // Screen offsets (0,0) and (200,400) are turned into map points, and their distance in
            // kilometers is the span. For example, a span of 12 km against a LastRadius of 10
            // hides the pins.
            _map.GetLocationFromOffset(new Point(0, 0), out lt);
            Geopoint rb;
            _map.GetLocationFromOffset(new Point(200, 400), out rb);
            var radius = lt.HaversineKm(rb);
            // Movement is measured from the top-left point lt to the center of the last load.
            var centerDelta = lt.HaversineKm(_lastCenter);

            // If the span is within the limit, pins hidden earlier are shown again and the checks
            // below still run.
            if (radius <= LastRadius)
            {
                if (_isMapHidden)
                {
                    _isMapHidden = false;
                    Execute.OnUIThread(() => UpdateMapPins(Pushpins));
                }
            }
            else if (radius > LastRadius && Pushpins.Count > 0)
            {
                // If the span is too wide and pins exist, the pins are hidden and the message is
                // shown once, and only while the screen is active. Nothing else runs in this case.
                if (!_isMapHidden)
                {
                    _isMapHidden = true;
                    Execute.OnUIThread(() => HideMapPins());
                    if (IsActive)
                    {
                        ShowNeedToZoomINMessage();
                    }
                }
                return;
            }

            // Reached when the span fits, or when it is too wide but there are no pins. A move
            // beyond LastRadius reloads, and the reload schedules its own pass.
            if (centerDelta > LastRadius)
            {
                InternalLoad();
                return;
            }

            // If the zoom is the same within 0.01, the pins are already clustered for it.
            if (Math.Abs(_lastZoomLevel - ZoomLevel) < 0.01)
            {
                return;
            }
            _lastZoomLevel = ZoomLevel;
            // Clusters a copy of the list, so the list in Pushpins stays unmerged for later
            // passes.
            var pins = new List<T>(Pushpins);
            // Walks from the last pin down. Each pin merges into the first earlier pin lying
            // within radius/10 km of it, and a merged pin can absorb more pins on later steps.
            // Example: a 5 km span gives a 0.5 km threshold, so pins 0 and 1 that are 0.3 km apart
            // become one pin at index 0, placed at the average of their latitudes and longitudes
            // and holding both object lists.
            for (int index1 = pins.Count - 1; index1 > 0; index1--)
            {
                var t1 = pins[index1];
                for (var index2 = index1 - 1; index2 >= 0; index2--)
                {
                    var t2 = pins[index2];
                    if (t2.Location.HaversineKm(t1.Location) < radius / 10)
                    {
                        // A new T built from t2 is changed, so the pin object held in Pushpins
                        // keeps its Location.
                        t2 = (T)Activator.CreateInstance(typeof(T), new object[] { t2 });
                        t2.Location = ((t2.Location.Position.Latitude + t1.Location.Position.Latitude) / 2).CreateGeopoint(
                            (t2.Location.Position.Longitude + t1.Location.Position.Longitude) / 2);
                        t2.ObjectsList.AddRange(t1.ObjectsList);
                        pins[index2] = t2;
                        // Removing at index1 leaves every lower index in place, and the walk
                        // visits only lower indexes afterwards.
                        pins.RemoveAt(index1);
                        break;
                    }
                }
            }
            Execute.OnUIThread(() => UpdateMapPins(pins));
        }

        public void Locate()
        {
            // Shows a localized message when location is off or not ready; only Ready recenters
            // and reloads.
            switch (_geoInfoService.GetStatus())
            {
                case PositionStatus.Disabled:
                case PositionStatus.NotInitialized:
                case PositionStatus.NotAvailable:
                    _messageDialogService.ShowMessage(LocalizeStrings.Get("Ошибка определения местоположения. Определение местоположения отключено. Вы можете включить его в меню устройства: Настройки → Местоположение."));
                    break;
                case PositionStatus.Initializing:
                case PositionStatus.NoData:
                    _messageDialogService.ShowMessage(LocalizeStrings.Get("Определение местоположения еще не закончено."));
                    break;
                case PositionStatus.Ready:
                    LocateMapCenter();
                    break;
            }
        }

        public void ZoomIn()
        {
            // Clamped to the range 1–20. At the limit the setter sees no change, so no pass is
            // scheduled.
            ZoomLevel = Math.Min(ZoomLevel + 1, 20);
        }

        public void ZoomOut()
        {
            ZoomLevel = Math.Max(ZoomLevel - 1, 1);
        }

        private async void LocateMapCenter()
        {
          // A null position leaves the map and the pins unchanged.
          var position = await _geoInfoService.GetPosition();
            if (position != null)
            {
                Geopoint point = position.CreateGeopoint();
                UserPosition = point;

                // Setting MapCenter also schedules a map pass once pins exist.
                MapCenter = point;
                Execute.OnUIThread(OnPositionChanged);
                InternalLoad();
            }
        }

        protected void ForceLoad()
        {
            InternalLoad();
        }

        async void InternalLoad()
        {
            // Only one load runs at a time. A call made while loading queues one more load that
            // runs after the current one.
            if (IsPinsLoading)
            {
                _isReloadPending = true;
                return;
            }
            IsPinsLoading = true;

            // Copies MapCenter as it is when the load begins.
            var center = MapCenter.Position.Latitude.CreateGeopoint(MapCenter.Position.Longitude);
            // Until this completes, Pushpins still holds the previous set.
            var pins = await LoadPins();

            _lastCenter = center;
            _lastZoomLevel = 0;
            Pushpins = pins;
            // Schedules a pass so the new pins are hidden, shown or clustered for the current
            // view.
            DelayMapStateChanged();
            // Cleared before the queued reload runs, so that call starts a load instead of
            // queueing again.
            IsPinsLoading = false;
            if (_isReloadPending)
            {
                _isReloadPending = false;
                InternalLoad();
            }
        }
    }
}
