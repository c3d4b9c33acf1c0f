/*
 * Shows the recommended payment categories in a popup and opens the providers screen for the
 * category the user taps. On first activation the categories are loaded through the
 * recommended-payments manager. A null result shows an apology message and closes the screen;
 * otherwise the list is bound. Parameter holds a product id that is passed on unchanged as
 * FromProductId, together with the chosen category id.
 */
using System;
using System.Collections.ObjectModel;
using Caliburn.Micro;
using Jaltario.Common.Interfaces;
using Jaltario.ServicePayment;
using Jaltario.Utils;

namespace Jaltario.ViewModels.Payments.ServicesPaymentRecommended
{
    [DemoMarker(false)]
    public class RecommendedCategoriesViewModel : PopupLoadingViewModel
    {
        private readonly IServicesPaymentRecommendedManager _recommendedManager;
        private readonly IStatusMessageService _statusMessageService;

		private string _parameter;
        public string Parameter
        {
            get
            {
                return _parameter;
            }
            set
            {
                if (_parameter == value)
                {
                    return;
                }

                _parameter = value;

                NotifyOfPropertyChange(() => Parameter);
            }
        }

		private ObservableCollection<CategoryRecommended> _categoriesList;
        public ObservableCollection<CategoryRecommended> CategoriesList
        {
            get
            {
                return _categoriesList;
            }
            set
            {
                if (_categoriesList == value)
                {
                    return;
                }

                _categoriesList = value;

                NotifyOfPropertyChange(() => CategoriesList);
            }
        }

        public RecommendedCategoriesViewModel(
            IServicesPaymentRecommendedManager recommendedManager,
            IStatusMessageService statusMessageService)
        {
            _recommendedManager = recommendedManager;
            _statusMessageService = statusMessageService;
        }

        protected override async void OnActivate()
        {
            // Categories are loaded only once, so later activations keep the existing list without
            // making a new request.
            if (CategoriesList != null)
            {
                return;
            }

            var resultCategories = await AddTask(_recommendedManager.GetCategoriesRecommended());
            if (resultCategories.IsCanceled)
            {
                return;
            }

            var categories = resultCategories.Result;

            // A null list is treated as a service failure. The apology text is handed to the
            // status message service, and the popup navigates back without binding anything.
            if (categories == null)
            {
                _statusMessageService.SetDataToShow("Извините, сервис временно не доступен.");
                NavigationService.SafeGoBack(this);
                return;
            }

            CategoriesList = new ObservableCollection<CategoryRecommended>(categories);
        }

        public void SelectCategory(CategoryRecommended category)
        {
            // Both null and disabled categories are rejected, because the ?. operator yields a
            // null IsEnabled for a null category, and null is not equal to true.
            if (category?.IsEnabled != true)
            {
                return;
            }

            // AnalyticsParamFrom is fixed to "recommended", which the providers screen reports as
            // the "from" value of its show event.
            RecommendedProvidersViewModelParameters parameters = new RecommendedProvidersViewModelParameters
            {
                FromProductId = this.Parameter,
                CategoryId = category.Id,
                AnalyticsParamFrom = "recommended"
            };

            NavigationService.NavigateToViewModel<RecommendedProvidersViewModel>(parameters);

        }
    }
}
