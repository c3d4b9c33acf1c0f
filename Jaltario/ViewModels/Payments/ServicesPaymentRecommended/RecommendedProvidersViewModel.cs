/*
 * Shows the recommended providers of one category and starts a payment to the provider the user
 * picks. On activation, InitHeader fetches the category to fill Title and Header, and then
 * InitProviders fetches its providers. Both go through the recommended-payments manager, and each
 * one is skipped when its data is already present. If either piece is still missing afterwards, an
 * apology is shown and the popup navigates back. SelectProvider turns the chosen provider into
 * PayParameters for a RurPayJurSb payment form.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Payments;
using Jaltario.ServicePayment;

namespace Jaltario.ViewModels.Payments.ServicesPaymentRecommended
{
    /// <summary>
    /// Параметры для перехода в модель
    /// </summary>
    public class RecommendedProvidersViewModelParameters
    {
        /// <summary>
        /// Id of the category whose header and providers are loaded. InitHeader reads it without a
        /// null check on Parameter, so Parameter must be set before activation.
        /// </summary>
        public string CategoryId { get; set; }

        /// <summary>
        /// Product id that is passed on as the preselected source resource of the payment.
        /// </summary>
        public string FromProductId { get; set; }

        /// <summary>
        /// Label sent with the analytics. A null value becomes "none" in the show event and an
        /// empty suffix in the payment analytics name.
        /// </summary>
        public string AnalyticsParamFrom { get; set; }
    }

    public class RecommendedProvidersViewModel : PopupLoadingViewModel
    {
        private readonly IStatusMessageService _statusMessageService;
        private readonly IServicesPaymentRecommendedManager _recommendedManager;

        /// <summary>
        /// View data for the category banner, built from the category's description and background.
        /// </summary>
        public class RecommendedProvidersHeader
        {
            public string Description { get; set; }

            public string Background { get; set; }
        }

		private RecommendedProvidersViewModelParameters _parameter;
        public RecommendedProvidersViewModelParameters Parameter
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

		private string _title;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title == value)
                {
                    return;
                }

                _title = value;

                NotifyOfPropertyChange(() => Title);
            }
        }


		private RecommendedProvidersHeader _header;
        public RecommendedProvidersHeader Header
        {
            get
            {
                return _header;
            }
            set
            {
                if (_header == value)
                {
                    return;
                }

                _header = value;

                NotifyOfPropertyChange(() => Header);
            }
        }

		private ObservableCollection<ProviderRecommended> _providersList;
        public ObservableCollection<ProviderRecommended> ProvidersList
        {
            get
            {
                return _providersList;
            }
            set
            {
                if (_providersList == value)
                {
                    return;
                }

                _providersList = value;

                NotifyOfPropertyChange(() => ProvidersList);
            }
        }


        public RecommendedProvidersViewModel(
            IStatusMessageService statusMessageService,
            IServicesPaymentRecommendedManager recommendedManager)
        {
            _recommendedManager = recommendedManager;
            _statusMessageService = statusMessageService;
        }

        protected override async void OnActivate()
        {
            // && short-circuits, so InitProviders is awaited only when the result for InitHeader
            // is true. When the combined condition is false, neither the fallback nor the
            // analytics event runs.
            if (await AddTask(InitHeader()) && await AddTask(InitProviders()))
            {

                // A missing or disabled category leaves Header null, and a null provider list
                // leaves ProvidersList null. Either one triggers the apology and the navigation
                // back, and the show event is still sent afterwards.
                if (Header == null || ProvidersList == null)
                {
                    _statusMessageService.SetDataToShow("Извините, сервис временно не доступен.");
                    NavigationService.SafeGoBack(this);
                }

                AnalyticsManager
                    .WithParam("from", Parameter?.AnalyticsParamFrom ?? "none")
                    .SendEvent("RecommendedProviders Show");
            }
        }

        private async Task InitHeader()
        {
            if (this.Header != null)
            {
                return;
            }

            var category = await _recommendedManager.GetCategory(this.Parameter.CategoryId);
            
            // A null or disabled category returns without setting Title or Header, and OnActivate
            // then treats that as an unavailable service.
            if (category?.IsEnabled != true)
            {
                return;
            }

            // The title is lower-cased, so "Utilities" becomes "utilities"; a null title stays
            // null.
            this.Title = category.Title?.ToLower();

            this.Header = new RecommendedProvidersHeader
            {
                Description = category.Description,
                Background = category.Background,
            };
        }

        private async Task InitProviders()
        {
            if (this.ProvidersList != null)
            {
                return;
            }

            var result = await _recommendedManager.GetProviders(Parameter?.CategoryId);
            
            if (result != null)
            {
                this.ProvidersList = new ObservableCollection<ProviderRecommended>(result);
            }
        }

        public void SelectProvider(ProviderRecommended provider)
        {
            var param = new PayParameters
            {
                Header = LocalizeStrings.Get("ПЛАТЕЖ"),
                PaymentType = PaymentFormType.RurPayJurSb,
                TypeAnalyticsName = $"RurPayJurSbRecommended {Parameter?.AnalyticsParamFrom}"
            };

            // Parameter is dereferenced directly here, so unlike the analytics name above, this
            // line needs Parameter to be non-null.
            param.FieldPrepareParameters.PreSelectedFromResource = Parameter.FromProductId;

            // The provider is wrapped in a RecommendedPaymentElementViewModel and attached as the
            // ServicePayment of the RurPayJurParams custom parameter.
            param.AddCustomParameter(new RurPayJurParams
            {
                ServicePayment = new RecommendedPaymentElementViewModel(provider)
            });

            NavigationService.NavigateToViewModel<PaymentViewModel>(param);
        }
    }
}
