/*
 * Lists the user's mini products behind a loading popup and returns to the previous page if
 * loading is cancelled or yields nothing. The credit-card toggle starts from the user settings,
 * and each toggle writes back to them. DashboardViewModel reads that setting when it sums the
 * products. Tapping a product opens either a product list or the product's details.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Jaltario.Alf;
using Jaltario.Common.Configuration;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.ViewModels.Products;

namespace Jaltario.ViewModels.Alf
{
    public class MyFinancesViewModel : PopupLoadingViewModel
    {
        private readonly IAlfManager _alfManager;
        private readonly IUserSettings _userSettings;
        private readonly IProductsManager _productsManager;
        private ObservableCollection<ProductMini> _miniProducts;
        private bool _isCreditsShowing;
        private bool _appBarIsVisible;

        public ObservableCollection<ProductMini> MiniProducts
        {
            get { return _miniProducts; }
            set
            {
                if (Equals(_miniProducts, value)) return;
                _miniProducts = value;
                NotifyOfPropertyChange("MiniProducts");
            }
        }

        public bool IsCreditsShowing
        {
            get { return _isCreditsShowing; }
            set
            {
                if (_isCreditsShowing == value) return;
                _isCreditsShowing = value;
                NotifyOfPropertyChange("IsCreditsShowing");
            }
        }

        public bool AppBarIsVisible
        {
            get { return _appBarIsVisible; }
            set
            {
                if (_appBarIsVisible == value) return;
                _appBarIsVisible = value;
                NotifyOfPropertyChange("AppBarIsVisible");
            }
        }

        public MyFinancesViewModel(IAlfManager alfManager, IUserSettings userSettings, IProductsManager productsManager)
        {
            _alfManager = alfManager;
            _userSettings = userSettings;
            _productsManager = productsManager;
        }

        protected override async void OnInitialize()
        {
            // AddTask runs the load through the popup-loading base so it can be cancelled.
            // Awaiting returns the finished task so cancellation and result can be checked.
            var cancellableTask = AddTask(_alfManager.GetMiniProducts());
            var task = await cancellableTask;

            // On cancellation or a null result the page leaves at once, and none of the bound
            // properties are set.
            if (task.IsCanceled || task.Result == null)
            {
                NavigationService.SafeGoBack(this);
                return;
            }

            // Copies the loaded products into an observable collection that the view binds to.
            MiniProducts = new ObservableCollection<ProductMini>(task.Result);
            // Reads the persisted setting so the toggle starts in the state the dashboard also
            // uses for its total.
            IsCreditsShowing = _userSettings.AlfShowCreditCards;
            // The app bar appears only when the user has at least one credit card.
            AppBarIsVisible = _productsManager.GetCards().Any(x => x.Type.Value == CardType.CrediCard);
        }

        public void ProductOnTap(IProduct product)
        {
            // Grouped ListProduct entries open the list view. Any other product opens its details,
            // with its type string passed the same way DashboardViewModel passes targets.
            if (product is ListProduct)
                NavigationService.NavigateToViewModel<ProductsListViewModel>(product);
            else
                NavigationService.NavigateToViewModel<ProductDetailsViewModel>(product, product.ProductType.ToString());
        }

        public void CreditsOnOffClick()
        {
            // The property flips first so the view updates. The new value is then persisted for
            // later pages and sessions.
            IsCreditsShowing = !IsCreditsShowing;
            _userSettings.AlfShowCreditCards = IsCreditsShowing;
        }

    }
}
