/*
 * Drives a partners screen. Initialization starts two loads: one fetches map categories, and the
 * other resolves the device position and, if one is found, fetches partner office pushpins near
 * it. It then awaits a thanks amount for display. Each property raises a change notification only
 * when its value differs from the stored one. The pin and map handlers build a PartnerMapParameter
 * and navigate to the partner map, and a category click navigates to a category list; both map
 * handlers rely on PrepareToView having set UserPosition.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Jaltario.Alf;
using Jaltario.Common.Extensions;
using Jaltario.HTTP;
using Jaltario.Map;
using Jaltario.Nfc;
using Jaltario.Utils;
using Windows.ApplicationModel.DataTransfer.ShareTarget;
using Windows.Devices.Geolocation;

namespace Jaltario.ViewModels.Partners
{
    [PreLoginMarker(true)]
    public class PartnersViewModel : PopupLoadingViewModel
    {
        private readonly IAlfManager _alfManager;
        private readonly IMapManager _mapManager;

        private List<Jaltario.Map.Category> categories;
        public List<Jaltario.Map.Category> Categories
        {
            get { return categories; }
            set
            {
                // Equals on lists compares references, so assigning a new list with identical
                // items still notifies, while changing the current list in place does not.
                if (Equals(categories, value)) return;
                categories = value;
                NotifyOfPropertyChange();
            }
        }

        private List<PartnerOfficePushPinVM> partners;
        public List<PartnerOfficePushPinVM> Partners
        {
            get { return partners; }
            set
            {
                if (Equals(partners, value)) return;
                partners = value;
                NotifyOfPropertyChange();
            }
        }

        private int pivotSelectedIndex;
        public int PivotSelectedIndex
        {
            get { return pivotSelectedIndex; }
            set
            {
                if (pivotSelectedIndex == value) return;
                pivotSelectedIndex = value;
                NotifyOfPropertyChange();
            }
        }

        private Geopoint userPosition;
        public Geopoint UserPosition
        {
            get { return userPosition; }
            set
            {
                if (Equals(userPosition, value)) return;
                userPosition = value;
                NotifyOfPropertyChange();
            }
        }

        private string thanksValue;

        public string ThanksValue
        {
            get { return thanksValue; }
            set
            {
                // Ordinal comparison, so a value differing only by letter case or culture counts
                // as a change and notifies.
                if (String.Equals(thanksValue, value, StringComparison.Ordinal))
                    return;
                thanksValue = value;
                NotifyOfPropertyChange();
            }
        }


        private readonly Core.IGeoInfoService _geoService;
        public PartnersViewModel(IMapManager mapManager, IAlfManager alfManager, Core.IGeoInfoService geoService)
        {
            _mapManager = mapManager;
            _geoService = geoService;
            _alfManager = alfManager;
        }

        /// <summary>
        /// Being async void, this returns to its caller at the first await, so ThanksValue is set
        /// later and any exception from ThanksAmount never reaches the caller.
        /// </summary>
        protected override async void OnInitialize()
        {
            base.OnInitialize();
            PivotSelectedIndex = 0;
            // Both loads begin running as soon as they are called, before AddTask receives them,
            // so categories and position lookup proceed side by side with the thanks request.
            AddTask(PreperaCategories());
            AddTask(PrepareToView());
            ThanksValue = await _alfManager.ThanksAmount();
        }

        public void PushpinSelected(PartnerOfficePushPinEventArgs e)
        {
            // The selected pin's coordinates go in the first pair and the user's in the second;
            // the full Partners list and the chosen pin travel along with them.
            PartnerMapParameter mapParameter = new PartnerMapParameter(e.SelectedPin.Location.Position.Latitude, e.SelectedPin.Location.Position.Longitude,
                UserPosition.Position.Latitude, UserPosition.Position.Longitude);
            mapParameter.Partners = Partners;
            mapParameter.SelectedPartner = e.SelectedPin;
            NavigationService.NavigateToViewModel<PartnerMapViewModel>(mapParameter);
        }

        private async Task PreperaCategories()
        {
            Categories = await _mapManager.GetCategories();
        }

        private async Task PrepareToView()
        {
            var position = await _geoService.GetPosition();
            // With no position, UserPosition and Partners stay null. ShowMap returns early then;
            // PushpinSelected reads UserPosition without a check, so it assumes a position was found.
            if (position != null)
            {
                UserPosition = position.CreateGeopoint();
                Partners = await _mapManager.GetPartnerOfficePushPinVM(50, position.Latitude, position.Longitude);
            }
        }

        public void CategoriesItemClick(Category item)
        {
            // The category is identified to the next view only by its Id converted to a string.
            NavigationService.NavigateToViewModel<CategoryListViewModel>(item.Id.ToString());
        }

        public void ShowMap()
        {
            if (UserPosition == null) return;
            // With no pin chosen, the user position fills both coordinate pairs, and Partners and
            // SelectedPartner are left unset on the parameter.
            PartnerMapParameter mapParameter = new PartnerMapParameter(
                UserPosition.Position.Latitude, UserPosition.Position.Longitude,
                UserPosition.Position.Latitude, UserPosition.Position.Longitude);
            NavigationService.NavigateToViewModel<PartnerMapViewModel>(mapParameter);
        }
    }
}
