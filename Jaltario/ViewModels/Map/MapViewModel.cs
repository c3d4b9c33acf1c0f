/*
 * Drives a map page that shows nearby cash points as image pins, a list of them, a type filter,
 * details panels and an address search. A fixed pool of PushpinsMaxCount image elements is added
 * to the map once, and each load from the map manager reuses that pool by setting each image's
 * source, opacity, tag and location. PageState and AppBarVisibility together track which panel is
 * open, and tap handlers, app bar buttons and the back key move between states. The filter value
 * is kept in app settings, where LoadPins reads it, so a filter change only takes effect after a
 * reload. The view model subscribes to the event aggregator while active so it can take back key
 * presses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Maps;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Constants;
using Jaltario.Common.Extensions;
using Jaltario.Components;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Map;
using Jaltario.Pages.Map;
using Jaltario.Utils;
using Jaltario.Utils.Services;
using Jaltario.Common.Utils;

namespace Jaltario.ViewModels.Map
{
    [PreLoginMarker(true)]
    public class MapViewModel : BaseMapViewModel<MapPushPin, Cashmachine>, IHandle<BackPressedMessage>
    {
        #region --Public Properties--

        public const int PushpinsMaxCount = 50; //это кол-во добавленных на карту псевдо иконок
        /// <summary>
        /// Reads and writes app settings directly, so the value outlives this instance. Assigning
        /// the same value raises no change notification.
        /// </summary>
        public ObjType Filter
        {
            get { return _appSettings.MapTypeFilter; }
            set
            {
                if (Filter == value)
                    return;
                _appSettings.MapTypeFilter = value;
                NotifyOfPropertyChange("Filter");
            }
        }

        
        public List<MapPushPin> PushpinsForListView { get { return _pushpinsForListView; } set { Set(ref _pushpinsForListView, value); } }

        public MapPushPin SelectedPushPin { get { return _selectedPushPin; } set { Set(ref _selectedPushPin, value); } }

        public MapPushPin SelectedSubPushPin { get { return _selectedSubPushPin; } set { Set(ref _selectedSubPushPin, value); } }

        public MapPushPin NearPushPin { get { return _nearPushPin; } set { Set(ref _nearPushPin, value); } }

        public bool DetailsInFullMode { get { return _detailsInFullMode; } set { Set(ref _detailsInFullMode, value); } }

        public MapPageState PageState { get { return _pageState; } set { Set(ref _pageState, value); } }

        public Visibility AppBarVisibility { get { return _appBarVisibility; } set { Set(ref _appBarVisibility, value); } }

        public string SearchAddress { get { return _searchAddress; } set { Set(ref _searchAddress, value); } }

        public Visibility AddressListVisibility { get { return _addressListVisibility; } set { Set(ref _addressListVisibility, value); } }

        public List<SearchResult> SearchAddressResults { get { return _searchAddressResults; } set { Set(ref _searchAddressResults, value); } } 

        #endregion

        #region --Constructors--
        /// <summary>
        /// The four pin bitmaps are created here once and shared by every pin image. The page
        /// starts in the standard state with an empty search text.
        /// </summary>
        public MapViewModel(IGeoInfoService geoInfoService, 
                            IMapManager mapManager, 
                            IAppSettings appSettings, 
                            IEventAggregator eventAggregator, 
                            IMessageDialogService messageDialogService)
            : base(geoInfoService, appSettings, messageDialogService)
        {
            _mapManager = mapManager;
            _appSettings = appSettings;
            _eventAggregator = eventAggregator;
            _pinImageAtm = new BitmapImage(new Uri("ms-appx:///Resources/Images/Cashpoints/Map/atm.png"));
            _pinImageDepartment = new BitmapImage(new Uri("ms-appx:///Resources/Images/Cashpoints/Map/department.png"));
            _pinImageTerminal = new BitmapImage(new Uri("ms-appx:///Resources/Images/Cashpoints/Map/terminal.png"));
            _pinImageMix = new BitmapImage(new Uri("ms-appx:///Resources/Images/Cashpoints/Map/mix.png"));

            PageState = MapPageState.StandartState;

            SearchAddress = "";
        }



        #endregion



        #region --Public Methods--
        /// <summary>
        /// Builds the reusable pin pool: PushpinsMaxCount images, each 16 by 32, whose bottom-left
        /// corner (anchor 0,1) sits on the pin location. They are added before the base call, so
        /// the base's own children come after them. RepaintMapPins relies on the pins being the
        /// first children and reads them by index.
        /// </summary>
        protected override void AddMapsChildren()
        {
            var normalizedAnchorPoint = new Point(0, 1);
            for (int i = 0; i < PushpinsMaxCount; i++)
            {
                var pushpinImage = new Image()
                        {
                            Width = 16,
                            Height = 32,
                            CacheMode = CacheMode
                        };
                MapControl.SetNormalizedAnchorPoint(pushpinImage, normalizedAnchorPoint);
                pushpinImage.Tapped += PushPinOnClick;
                Map.Children.Add(pushpinImage);
            }
            base.AddMapsChildren();
        }

        /// <summary>
        /// The flag is set only by AppBarButtonSearchClick just before it opens the regions page.
        /// If a city was chosen there, the map centres on it and the search panel opens. The flag
        /// is then cleared, so later activations skip this step.
        /// </summary>
        protected override void OnActivate()
        {
            base.OnActivate();
            _eventAggregator.Subscribe(this);

            if (_isNavigateToRegions && _mapManager.CurrentGeoObject != null)
            {
                var coordinate = _mapManager.CurrentGeoObject.Coordinate;
                MapCenter = GeopointExtensions.CreateGeopoint(coordinate.Latitude, coordinate.Longitude);
                AppBarVisibility = Visibility.Collapsed;
                PageState = MapPageState.SearchAddressState;
            }
            _isNavigateToRegions = false;
        }

        /// <summary>
        /// Unsubscribing here means back key presses reach Handle only while this page is active.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            _eventAggregator.Unsubscribe(this);
        }



        #endregion



        #region --Event handling--

        /// <summary>
        /// Returning without setting Handled in the standard state leaves the back key to its
        /// default behaviour. Otherwise one press closes one layer. An open sub-pin detail is
        /// cleared first and the page state is kept. If the filter panel is open and the filter
        /// differs from the value saved when it opened, the pins are hidden, cleared and reloaded.
        /// Every other state goes back to standard.
        /// </summary>
        public void Handle(BackPressedMessage message)
        {
            if(PageState == MapPageState.StandartState)
                return;
            if (SelectedSubPushPin != null)
            {
                SelectedSubPushPin = null;
                message.Args.Handled = true;
                return;
            }
            if (PageState == MapPageState.OpenFilterState && Filter != _lastFilter)
            {
                HideMapPins();
                Pushpins.Clear();
                ForceLoad();
            }
            SelectedPushPin = null;
            PageState = MapPageState.StandartState;
            AppBarVisibility = Visibility.Visible;
            message.Args.Handled = true;
        }

        protected override MapControl GetMapControl()
        {
            return (GetView() as MapPage)?.GetMapControl();
        }


        /// <summary>
        /// The near pin's distance is recalculated for the new user position. The property change
        /// is raised by hand because the pin object itself does not change.
        /// </summary>
        protected override void OnPositionChanged()
        {
            NearPushPin?.CalculateDistance(UserPosition);
            NotifyOfPropertyChange("NearPushPin");
            base.OnPositionChanged();
        }

        /// <summary>
        /// Asks the map manager for at most PushpinsMaxCount pins of the filtered type around the
        /// map centre. The radius it returns is scaled by 1.5 and capped at 100. For example, 40
        /// gives 60 and 80 gives 100 rather than 120. The first pin in the list becomes the near
        /// pin. An empty list sets the near pin to null.
        /// </summary>
        protected override async Task<List<MapPushPin>> LoadPins()
        {
            var type = _appSettings.MapTypeFilter;
            var all = await _mapManager.Cashmachines(MapCenter, type, PushpinsMaxCount);
            LastRadius = Math.Min(all.Item2 *1.5, 100);
            var list = all.Item1;
            var nearPin = list.FirstOrDefault();
            nearPin?.CalculateDistance(UserPosition);
            NearPushPin = nearPin;
            return list;
        }

        protected override void UpdateMapPins(List<MapPushPin> pins)
        {
           RepaintMapPins(pins);
        }

        /// <summary>
        /// Keeps each image's tag and location and only sets opacity to 0, so the pins can be shown
        /// again without being rebuilt.
        /// </summary>
        protected override void HideMapPins()
        {
            RepaintMapPins(Pushpins, 0);
        }

        /// <summary>
        /// Walks all PushpinsMaxCount pool slots. Slot i shows pushpins[i] if there is one, and
        /// slots past the end are made transparent. For example, with 3 pins, slots 0 to 2 are
        /// filled and 3 to 49 get opacity 0. When opacity is null, each pin's own ElementOpacity is
        /// used. The tag set here is what PushPinOnClick reads back.
        /// </summary>
        private void RepaintMapPins(List<MapPushPin> pushpins, double? opacity=null)
        {
            for (int i = 0; i < PushpinsMaxCount; i++)
            {
                var image = Map.Children[i] as Image;
                if (image == null)
                    continue;
                if (i < pushpins.Count)
                {
                    var p = pushpins[i];
                    image.Source = GetBitmapImageForObj(p);
                    image.Opacity = opacity ?? p.ElementOpacity;
                    image.Tag = p;
                    MapControl.SetLocation(image, p.Location);
                }
                else
                {
                    image.Opacity = 0;
                }
            }
        }

        /// <summary>
        /// The map move is started without being awaited, so the panel opens at once. Any earlier
        /// sub-pin selection is cleared and the details open in compact mode.
        /// </summary>
        private void SelectPushpin(MapPushPin pushpin)
        {
            Map.TrySetViewAsync(pushpin.Location);
            DetailsInFullMode = false;
            SelectedPushPin = pushpin;
            SelectedSubPushPin = null;
            PageState = MapPageState.OpenDetailsState;
            AppBarVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The pin comes from the tapped image's Tag. A tapped image with no MapPushPin tag does
        /// nothing.
        /// </summary>
        private void PushPinOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            var pin = (sender as Image)?.Tag as MapPushPin;
            if (pin == null)
                return;
            SelectPushpin(pin);
        }


        /// <summary>
        /// The sub-pin sits inside the open details, so the page state does not change. Handle
        /// clears the sub-pin first on back.
        /// </summary>
        public void OnSubPushpinSelected(CashpointSelectedEventArgs args, bool inFoolMode)
        {
            DetailsInFullMode = inFoolMode;
            SelectedSubPushPin = args.SelectedPin;
        }

        public void OnPushpinShowOnMap(CashpointSelectedEventArgs args)
        {
            SelectPushpin(args.SelectedPin);
        }

        /// <summary>
        /// A near pin whose DistanceInt is Int32.MaxValue is not selected.
        /// </summary>
        public void OnNearPushpinTapped()
        {
            if (NearPushPin != null && NearPushPin.DistanceInt != Int32.MaxValue)
                SelectPushpin(NearPushPin);
        }

        /// <summary>
        /// Tapping empty map closes every panel and selection and shows the app bar again.
        /// </summary>
        public void MapOnMapTapped(MapControl sender, MapInputEventArgs args)
        {
            SelectedPushPin = null;
            SelectedSubPushPin = null;
            PageState = MapPageState.StandartState;
            AppBarVisibility = Visibility.Visible;
        }

        /// <summary>
        /// The list receives a copy of the current pins, or an empty list when Pushpins is null, so
        /// later changes to Pushpins do not alter the list shown.
        /// </summary>
        public void AppBarButtonListClick()
        {
            PageState = MapPageState.OpenListState;
            AppBarVisibility = Visibility.Collapsed;
            PushpinsForListView = Pushpins?.ToList()??new List<MapPushPin>();
        }

        /// <summary>
        /// Handle compares the filter with this saved value when back is pressed, to decide whether
        /// to reload.
        /// </summary>
        public void AppBarButtonFilterClick()
        {
            _lastFilter = Filter;
            PageState = MapPageState.OpenFilterState;
            AppBarVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Without a chosen city, a dialog is shown, and an affirmative answer opens the regions
        /// page with the return flag set. A negative answer leaves the state unchanged. With a
        /// city, the search panel opens at once.
        /// </summary>
        public async void AppBarButtonSearchClick()
        {
            if (_mapManager.CurrentGeoObject == null)
            {
                var result = await _messageDialogService.ShowDialog(LocalizeStrings.Get("Для поиска банкомата по адресу, Вам необходимо выбрать город"), LocalizeStrings.Get("Внимание!"), LocalizeStrings.Get("Ок"), LocalizeStrings.Get("Отмена"));
                var res = result == DialogResult.Affirmative;
                if (res)
                {
                    _isNavigateToRegions = true;
                    NavigationService.NavigateToViewModel<RegionsViewModel>();
                }
            }
            else
            {
                AppBarVisibility = Visibility.Collapsed;
                PageState = MapPageState.SearchAddressState;
            }
        }

        /// <summary>
        /// Changing MapCenter is left to the base class to act on. The result list is hidden.
        /// </summary>
        public void OnSearchResultClicked(SearchResult result)
        {
            MapCenter = result.Location;
            AddressListVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A search runs only on Enter and uses the current SearchAddress text. The results list
        /// opens even if the results are empty.
        /// </summary>
        public async void OnSearchAddressKeyUp(KeyRoutedEventArgs e)
        {
            if (e.Key == VirtualKey.Enter)
            {
                var result = await _mapManager.GetSearchAddressResults(SearchAddress);
                SearchAddressResults = result; 
                AddressListVisibility = Visibility.Visible;
            }
            
        }

        /// <summary>
        /// Losing focus and editing the text both hide the results, so shown results always match
        /// the last search that was run.
        /// </summary>
        public void OnSearchAddressLostFocus()
        {
            AddressListVisibility = Visibility.Collapsed;
        }

        public void OnSearchAddressTextChanged()
        {
            AddressListVisibility = Visibility.Collapsed;
        }

        #endregion


        #region --Non-Public Members--

        /// <summary>
        /// A pin holding more than one object gets the mixed icon. Otherwise the first object's
        /// type picks the icon. An empty list or any other type returns null and leaves that image
        /// without a source.
        /// </summary>
        private BitmapImage GetBitmapImageForObj(MapPushPin pushpin)
        {
            if (pushpin.ObjectsList.Count > 1)
                return _pinImageMix;
            var type = pushpin.ObjectsList.FirstOrDefault()?.ObjType;
            if (type == ObjType.Bankomat)
                return _pinImageAtm;
            if (type == ObjType.Department)
                return _pinImageDepartment;
            if (type == ObjType.Terminal)
                return _pinImageTerminal;
            return null;
        }
        #endregion

        #region --Private Members--

        readonly BitmapImage _pinImageAtm;
        readonly BitmapImage _pinImageDepartment;
        readonly BitmapImage _pinImageTerminal;
        readonly BitmapImage _pinImageMix;
        private readonly IMapManager _mapManager;
        private readonly IAppSettings _appSettings;
        private readonly IEventAggregator _eventAggregator;

        private Image _userPositionImage;

        /// <summary>
        /// Links AppBarButtonSearchClick to the next OnActivate.
        /// </summary>
        private bool _isNavigateToRegions;

        /// <summary>
        /// Filter value saved when the filter panel opens.
        /// </summary>
        private ObjType _lastFilter;

        #endregion

        #region --Field--

        List<MapPushPin> _pushpinsForListView;
        private MapPushPin _selectedPushPin;
        private MapPushPin _selectedSubPushPin;
        private MapPushPin _nearPushPin;
        private bool _detailsInFullMode;
        private MapPageState _pageState;
        private Visibility _appBarVisibility;
        private string _searchAddress;
        private Visibility _addressListVisibility;
        private List<SearchResult> _searchAddressResults;

        #endregion
    }
}
