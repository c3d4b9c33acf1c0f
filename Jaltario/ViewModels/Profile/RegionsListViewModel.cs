/*
 * Lists regions loaded once, on first initialization: all regions when Parameter is null,
 * otherwise the sub-regions of Parameter. The full result is kept in _allItems, and Items shows
 * either that list or a copy filtered by SearchText. Clicking a top-level region that has
 * sub-regions opens another instance of this screen with that region as argument. Any other click
 * stores the region through the profile manager and goes back once the store succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Models;

namespace Jaltario.ViewModels.Profile
{
    /// <summary>
    /// Выбор региона оплаты услуг. Без параметра показывает регионы, с параметром-регионом - его
    /// подрегионы. Регион с подрегионами открывает их список; выбранный регион сохраняется на
    /// сервере, и экран закрывается.
    /// </summary>
    public class RegionsListViewModel : PopupLoadingViewModel
    {
        private readonly IProfileManager _profileManager;

        private Region _parameter;
        /// <summary>
        /// The full load result that searches filter; it stays null until loading finishes.
        /// </summary>
        private List<Region> _allItems;
        private List<Region> _items;
        private string _searchText;

        public RegionsListViewModel(IProfileManager profileManager)
        {
            _profileManager = profileManager;
        }

        /// <summary>
        /// Регион, подрегионы которого показываются; null - список всех регионов
        /// </summary>
        public Region Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        public List<Region> Items
        {
            get { return _items; }
            private set
            {
                if (Equals(_items, value))
                    return;
                _items = value;
                NotifyOfPropertyChange(() => Items);
            }
        }

        public Region SelectedRegion
        {
            get { return _profileManager.SelectedRegion; }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (string.Equals(_searchText, value))
                    return;
                _searchText = value;
                NotifyOfPropertyChange(() => SearchText);
                ApplySearch();
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // OnInitialize runs once per screen instance, so returning to this screen does not
            // reload it.
            AddTask(LoadRegions);
        }

        private async Task LoadRegions(CancellationToken token)
        {
            var regions = Parameter == null
                ? await _profileManager.GetRegions()
                : await _profileManager.GetSubRegions(Parameter.Id);
            // A cancelled load leaves both lists unset.
            if (token.IsCancellationRequested)
                return;

            // A null result becomes an empty list, so the screen shows no regions instead of
            // staying unloaded. ApplySearch then applies any text typed during the load.
            _allItems = regions ?? new List<Region>();
            ApplySearch();
        }

        public async void RegionClick(Region region)
        {
            if (region == null)
                return;

            // Only the top level checks for sub-regions. On a sub-region list a click selects at
            // once, so nesting goes just one level deep.
            if (Parameter == null)
            {
                var subRegions = await AddTask(_profileManager.GetSubRegions(region.Id));
                if (subRegions.IsCanceled)
                    return;
                // A null or empty sub-region list falls through to selecting the clicked region
                // itself.
                if (subRegions.Result != null && subRegions.Result.Count > 0)
                {
                    NavigationService.NavigateToViewModel<RegionsListViewModel>(region);
                    return;
                }
            }

            var selected = await AddTask(_profileManager.SetSelectedRegion(region));
            // A cancelled or refused store keeps the screen open.
            if (selected.IsCanceled || !selected.Result)
                return;

            NotifyOfPropertyChange(() => SelectedRegion);
            NavigationService.SafeGoBack(this);
        }

        private void ApplySearch()
        {
            if (_allItems == null)
                return;

            if (string.IsNullOrWhiteSpace(SearchText))
            {
                Items = _allItems;
                return;
            }

            var query = SearchText.Trim();
            Items = _allItems
                .Where(r => (r.Name ?? r.Description ?? string.Empty).IndexOf(query, StringComparison.CurrentCultureIgnoreCase) >= 0)
                .ToList();
        }
    }
}
