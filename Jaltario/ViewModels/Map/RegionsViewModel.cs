/*
 * Shows a two-level picker. With no Parameter it lists regions, and picking a region that has no
 * coordinate opens a second instance of this view model for that region's cities. Loading and
 * Enter-key search both run through AddTask and merge their results into Items by Id. A choice is
 * handed back by setting the map manager's CurrentGeoObject and navigating back.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caliburn.Micro;
using Jaltario.Map;
using Jaltario.Strings;
using Jaltario.Utils;
using Windows.Foundation;
using Windows.Services.Maps;
using Windows.UI.Xaml.Input;
using Jaltario.Common.Utils;

namespace Jaltario.ViewModels.Map
{
    [PreLoginMarker(true)]
    public class RegionsViewModel : PopupLoadingViewModel
    {
        private readonly IMapManager _mapManager;

        /// <summary>
        /// Null means the region level; a value switches the page to the city level for its
        /// RegionId.
        /// </summary>
        private RegionsParameters parameter;
        public RegionsParameters Parameter
        {
            get { return parameter; }
            set
            {
                if (Equals(parameter, value)) return;

                parameter = value;
                NotifyOfPropertyChange(nameof(Parameter));
            }
        }

        private ObservableCollection<GeoObject> map;
        public ObservableCollection<GeoObject> Items
        {
            get { return map; }
            set
            {
                if (Equals(map, value)) return;

                map = value;
                NotifyOfPropertyChange(nameof(Items));
            }
        }

        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                if (string.Equals(searchText, value, StringComparison.Ordinal)) return;

                searchText = value;
                NotifyOfPropertyChange(nameof(SearchText));
            }
        }

        public RegionsViewModel(IMapManager mapManager)
        {
            _mapManager = mapManager;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The title follows the level, so it depends on Parameter being set before
            // initialization.
            DisplayName = Parameter == null ? LocalizeStrings.Get("ВЫБЕРИТЕ РЕГИОН") : LocalizeStrings.Get("ВЫБЕРИТЕ ГОРОД");

            Load(Parameter?.RegionId);
        }

        private async void Load(int? regionId = null)
        {
            var result = regionId == null ? await AddTask(_mapManager.GetRegionsAsync()) : await AddTask(_mapManager.GetCitiesAsync(regionId.Value));

            // A cancelled task or null result leaves Items as it was.
            if (result.IsCanceled || result.Result == null)
                return;

            AddItems(result.Result);
        }

        private void AddItems(IEnumerable<GeoObject> list)
        {
            if (Items == null)
            {
                Items = new ObservableCollection<GeoObject>(list);
                return;
            }

            var array = list.Intersect(Items, new GeoObjectComparer()).ToList();

            foreach (var item in list.Except(array, new GeoObjectComparer()))
            {
                Items.Add(item);
            }

            NotifyOfPropertyChange(nameof(Items));
        }

        public void ItemClick(GeoObject item)
        {
            // At the region level, an item without a coordinate is treated as a region and opened
            // for drill-down. An item with a coordinate is taken as the final choice.
            if (Parameter == null)
            {
                if (item.Coordinate == null)
                {
                    NavigationService.NavigateToViewModel<RegionsViewModel>(new RegionsParameters { RegionId = item.Id });    
                }
                else
                {
                    _mapManager.CurrentGeoObject = item;

                    NavigationService.GoBack();
                }
            }
            else
            {
                _mapManager.CurrentGeoObject = item;
                // The last back-stack entry is dropped first, so GoBack returns to the page before
                // the region picker rather than to it.
                NavigationService.BackStack.Remove(NavigationService.BackStack.Last());
                NavigationService.GoBack();
            }
        }

        public async void SearchKeyUp(KeyRoutedEventArgs e)
        {
            // Search only runs on Enter and only at the region level.
            if (e.Key != Windows.System.VirtualKey.Enter || Parameter != null) return;

            if (string.IsNullOrEmpty(SearchText)) return;
           
            // The query is lowercased before it is sent, and its results are merged like a normal
            // load.
            var locSerhText = SearchText.ToLower();
            var result = await AddTask(_mapManager.SearchCitiesAsync(locSerhText));
            if (result.IsCanceled || result.Result == null)
                return;

            AddItems(result.Result);
        }

        /// <summary>
        /// Two objects are equal when their Ids match, and two nulls are equal through
        /// ReferenceEquals.
        /// </summary>
        public class GeoObjectComparer : IEqualityComparer<GeoObject>
        {
            public bool Equals(GeoObject x, GeoObject y)
            {
                if (ReferenceEquals(x, y))
                    return true;
                if (x == null || y == null)
                    return false;
                return x.Id.Equals(y.Id);
            }

            public int GetHashCode(GeoObject obj)
            {
                return obj.Id.GetHashCode();
            }
        }
    }
}
