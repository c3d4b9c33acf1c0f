/*
 * Drives a map of partner offices by creating a fixed pool of pin images on the map once and
 * reusing them: each repaint gives the first loaded pins to the images by index and hides the
 * rest. Pins come either from the navigation parameter's list or from the map manager, queried
 * around a position. Distances and the search radius are then computed from them. SelectedPushPin
 * and PageState toggle the details view and are changed by pin taps, map taps and the back button.
 * The view model subscribes to the event aggregator only while active, so back-press messages
 * reach it only then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Devices.Geolocation;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Maps;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Extensions;
using Jaltario.Common.Utils;
using Jaltario.Components;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Interfaces;
using Jaltario.Map;
using Jaltario.Pages.Partners;
using Jaltario.Utils;

namespace Jaltario.ViewModels.Partners
{
    /// <summary>
    /// Вью-модель для карты офисов партнера
    /// </summary>
    [PreLoginMarker(true)]
    public class PartnerMapViewModel : BaseMapViewModel<PartnerOfficePushPinVM,PartnerOffice>, IHandle<BackPressedMessage>
    {
        #region .ctor

        public PartnerMapViewModel(
            IGeoInfoService geoInfoService,
            IAppSettings appSettings,
            IMapManager mapManager,
            IEventAggregator eventAggregator,
            IMessageDialogService messageDialogService) : base(geoInfoService, appSettings, messageDialogService)
        {
            this._mapManager = mapManager;
            this._eventAggregator = eventAggregator;
            // One bitmap is created here and shared by every pin image that RepaintMapPins shows.
            this._pinImage = new BitmapImage(new Uri("ms-appx:///Resources/Images/Cashpoints/Map/pin.png"));
        }

        #endregion

        #region Fields

        /// <summary>
        /// Sets both the size of the image pool and the count passed to every map manager query, so
        /// at most 50 pins are ever drawn.
        /// </summary>
        private const int PushpinsMaxCount = 50;
        private readonly IMapManager _mapManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly BitmapImage _pinImage;

        #endregion

        #region Fields

        /// <summary>
        /// While non-null, LoadPins uses its list or its user position instead of the map center.
        /// </summary>
        private PartnerMapParameter _parameter;
        private MapPageState _pageState;
        private List<PartnerOfficePushPinVM> _pushpinsForListView;
        private PartnerOfficePushPinVM _selectedPushPin;
        private Visibility _locateVisibility;

        #endregion

        #region Properties

        /// <summary>
        /// Входной параметр карты 
        /// </summary>
        public PartnerMapParameter Parameter
        {
            get { return _parameter; }
            set
            {
                if(Equals(_parameter,value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange();
            }
        }
        /// <summary>
        /// состояние страницы
        /// </summary>
        public MapPageState PageState
        {
            get { return _pageState; }
            set
            {
                if (_pageState == value)
                    return;
                _pageState = value;
                NotifyOfPropertyChange("PageState");
            }
        }

        /// <summary>
        /// пуш-пины для отображения в ListView
        /// </summary>
        public List<PartnerOfficePushPinVM> PushpinsForListView
        {
            get { return _pushpinsForListView; }
            set
            {
                if (Equals(_pushpinsForListView, value))
                    return;
                _pushpinsForListView = value;
                NotifyOfPropertyChange("PushpinsForListView");
            }
        }

        /// <summary>
        /// выбранный пуш-пин
        /// </summary>
        public PartnerOfficePushPinVM SelectedPushPin
        {
            get { return _selectedPushPin; }
            set
            {
                if (Equals(_selectedPushPin, value))
                    return;
                _selectedPushPin = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// видимость кнопки определения местоположения
        /// </summary>
        public Visibility LocateVisibility
        {
            get { return _locateVisibility; }
            set
            {
                if (_locateVisibility == value)
                    return;
                _locateVisibility = value;
                NotifyOfPropertyChange();
            }
        }

        #endregion

        #region override

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Parameter is dereferenced here, so it must be assigned before initialization; a
            // given SelectedPartner opens the details view right away.
            Map.Center = Parameter.MapCenter;
            if (Parameter.SelectedPartner != null)
                PageState = MapPageState.OpenDetailsState;
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Subscribing only while active means Handle receives back presses only while this
            // page is shown; OnDeactivate undoes it.
            _eventAggregator.Subscribe(this);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            _eventAggregator.Unsubscribe(this);
        }

        protected override MapControl GetMapControl()
        {
            // Yields null when the view is not a PartnerMapPage.
            return (GetView() as PartnerMapPage)?.GetMapControl();
        }

        protected override void AddMapsChildren()
        {
            // The normalized anchor (0,1) is the image's bottom-left corner, so that corner is
            // placed on the pin's location.
            var anchorPoint = new Point(0, 1);
            for (var i = 0; i < PushpinsMaxCount; i++)
            {
                var image = new Image { Width = 16, Height = 32, CacheMode = CacheMode };
                MapControl.SetNormalizedAnchorPoint(image, anchorPoint);
                image.Tapped += PushPinOnClick;
                // HideMapPins and RepaintMapPins read Children[0] to Children[49] by index and
                // expect these images there; any non-Image entry at those indices is skipped.
                Map.Children.Add(image);
            }
            base.AddMapsChildren();
        }

        protected override void HideMapPins()
        {
            for (var i = 0; i < PushpinsMaxCount; i++)
            {
                // Pins are hidden through opacity only, so the pooled images stay on the map for
                // reuse.
                var image = Map.Children[i] as Image;
                if (image != null)
                    image.Opacity = 0;
            }
        }

        protected override async Task<List<PartnerOfficePushPinVM>> LoadPins()
        {
            List<PartnerOfficePushPinVM> partners;
            // With no parameter, pins are queried around the current map center.
            if (Parameter == null)
            {
                partners = await _mapManager.GetPartnerOfficePushPinVM(PushpinsMaxCount, MapCenter.Position.Latitude, MapCenter.Position.Longitude);
                ClaculateDistance(partners);
            }
            else
            {
                // The Partners getter may build a one-item list from SelectedPartner, so a
                // selected partner alone is enough to skip the query.
                if (Parameter?.Partners != null)
                {
                    partners = Parameter.Partners;
                }else
                {
                    // With no partner list, the parameter's UserPosition must be set, since its
                    // position is read directly.
                    var point = Parameter.UserPosition.Position;
                    partners = await _mapManager.GetPartnerOfficePushPinVM(PushpinsMaxCount, point.Latitude, point.Longitude);
                }
                ClaculateDistance(partners);
            }
            return partners;
        }

        protected void ClaculateDistance(List<PartnerOfficePushPinVM> partners)
        {
            if (partners.Any())
            {
                foreach (var pushPinVM in partners)
                {
                    // Distances are measured from the user position when it is known, else from
                    // the map center.
                    if (UserPosition?.Position != null)
                    {
                        pushPinVM.CalculateDistance(UserPosition);

                    }
                    else
                    {
                        pushPinVM.CalculateDistance(MapCenter);
                    }
                }
            }

            // The farthest distance is converted through MetersInKilometer; with a divisor of
            // 1000, a farthest pin at 25000 gives 25, and an empty list gives 0.
            var maxDistance = partners.IsEmpty()
                ? 0
                : partners.Max(pushPinVM => pushPinVM.DistanceInt)/MetersInKilometer;

            // Without a parameter the radius is fixed at 100; with one it is capped at 100, so 250
            // gives 100 and 25 gives 25.
            LastRadius = Parameter == null
                ? 100
                : Math.Min(maxDistance, 100);
        }

        protected override void UpdateMapPins(List<PartnerOfficePushPinVM> pins)
        {
            if (Parameter?.SelectedPartner != null)
            {
                LocateVisibility = Visibility.Collapsed;
                var find = Parameter?.SelectedPartner ?? Pushpins?.FirstOrDefault();
                // The match uses a tolerance of 0.00001 degrees, and a match on latitude or on
                // longitude alone is enough.
                if (find != null && (Math.Abs(Map.Center.Position.Latitude - find.Location.Position.Latitude) <= 0.00001 ||
                                     Math.Abs(Map.Center.Position.Longitude - find.Location.Position.Longitude) <= 0.00001))
                {
                    SelectedPushPin = find;
                    PageState = MapPageState.OpenDetailsState;
                }
            }

            // This branch handles a parameter that has positions but no selected partner.
            if (Parameter != null && Parameter.SelectedPartner == null)
            {
                var mapCenterPosition = Parameter.MapCenter.Position;
                var userPosition = Parameter.UserPosition.Position;
                // Fresh geopoints are built from the parameter's coordinates for MapCenter and
                // UserPosition.
                MapCenter = GeopointExtensions.CreateGeopoint(mapCenterPosition.Latitude, mapCenterPosition.Longitude);
                UserPosition = GeopointExtensions.CreateGeopoint(userPosition.Latitude, userPosition.Longitude);
                // Finds a loaded pin whose coordinates equal the requested map center exactly, and
                // opens its details if one exists.
                var find = Pushpins?.FirstOrDefault(p =>
                    p.Location.Position.Latitude.Equals(mapCenterPosition.Latitude) &&
                    p.Location.Position.Longitude.Equals(mapCenterPosition.Longitude));
                if (find != null)
                {
                    SelectedPushPin = find;
                    PageState = MapPageState.OpenDetailsState;
                }
                // Clearing the parameter makes later LoadPins calls query around the map center,
                // and this block does not run again; with a selected partner the parameter is
                // kept.
                Parameter = null;
            }

            RepaintMapPins(pins);
        }

        private void RepaintMapPins(List<PartnerOfficePushPinVM> pushpins)
        {
            for (var i = 0; i < PushpinsMaxCount; i++)
            {
                var image = Map.Children[i] as Image;
                if (image != null)
                {
                    // For example, with 12 pins, images 0 to 11 are shown and images 12 to 49 get
                    // opacity 0.
                    if (i < pushpins.Count)
                    {
                        var pin = pushpins[i];
                        //принудительно выполняем перерисовку картинки
                        image.Source = _pinImage;
                        image.Opacity = 1;

                        // The tag links the image to its view model so that PushPinOnClick can
                        // recover the tapped pin.
                        image.Tag = pin;
                        MapControl.SetLocation(image, pin.Location);
                    }
                    else
                        image.Opacity = 0;
                }
            }

            // The locate button is shown after every repaint.
            LocateVisibility = Visibility.Visible;
        }

        protected override void ShowNeedToZoomINMessage()
        {
            // The prompt text is passed through LocalizeStrings before display.
            _messageDialogService.ShowMessage(LocalizeStrings.Get("Для отображения партнеров увеличьте масштаб."));
        }

        #endregion

        #region Actions

        /// <summary>
        /// Перехват кнопки назад. 
        /// Если открыты сведения об отделении - закрыть, передать управление дальше
        /// </summary>
        /// <param name="message"></param>
        public void Handle(BackPressedMessage message)
        {
            // In the standard state the message is left unhandled, so the back press goes on to
            // the next handler.
            if (PageState == MapPageState.StandartState)
                return;
            SelectedPushPin = null;
            PageState = MapPageState.StandartState;
            // Marking the args handled consumes the back press after the details view is closed.
            message.Args.Handled = true;
        }

        public void MapOnMapTapped(MapControl sender, MapInputEventArgs args)
        {
            // A tap on empty map clears the selection and closes the details view.
            SelectedPushPin = null;
            PageState = MapPageState.StandartState;
        }

        private void PushPinOnClick(object sender, TappedRoutedEventArgs e)
        {
            var image = sender as Image;
            var pin = image?.Tag as PartnerOfficePushPinVM;
            // Images that have never been repainted carry no pin tag and are ignored.
            if (pin == null)
                return;
            SelectedPushPin = pin;
            PageState = MapPageState.OpenDetailsState;
        }

        #endregion
    }
    /// <summary>
    /// Carries the navigation input for the map: the center to show, the user's position and an
    /// optional list of partners or a single selected one.
    /// </summary>
    public class PartnerMapParameter
    {
        private List<PartnerOfficePushPinVM> _partners;
        public Geopoint MapCenter { get; set; }
        public Geopoint UserPosition { get; set; }

        public List<PartnerOfficePushPinVM> Partners
        {
            get
            {
                // The one-item list is created once and cached, so changing SelectedPartner
                // afterwards does not change it unless Partners is assigned again.
                if ((_partners == null) && (SelectedPartner != null))
                {
                    _partners = new List<PartnerOfficePushPinVM>();
                    _partners.Add(SelectedPartner);
                }
                return _partners;
            }
            set { _partners = value; }
        }

        public PartnerOfficePushPinVM SelectedPartner { get; set; }

        public PartnerMapParameter()
        {
            
        }

        /// <summary>
        /// The first pair of values builds MapCenter and the second builds UserPosition; Partners
        /// and SelectedPartner stay null.
        /// </summary>
        public PartnerMapParameter(double mapLan, double mapLon, double userLan, double userLon)
        {
            MapCenter = GeopointExtensions.CreateGeopoint(mapLan, mapLon);
            UserPosition = GeopointExtensions.CreateGeopoint(userLan, userLon);
        }
    }
}
