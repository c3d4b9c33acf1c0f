/*
 * Runs the service-payment search page by filling in the abstract search hooks of SearchViewModel.
 * It asks ISearchManager for matches filtered by the current Parameter's auto-payment flag and
 * category, then flattens the two returned lists into one mixed list of header strings, an
 * optional blank separator and items. When the user taps an entry, ElementSelected dispatches by
 * runtime type either to a payment flow or to operation history. Parameter must be assigned before
 * any search runs, because both search hooks read it without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Api.Services.RegionsService;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Components.Navigators;
using Jaltario.Core.Interfaces;
using Jaltario.Managers;
using Jaltario.Payments;
using Jaltario.Search;
using Jaltario.ServicePayment;
using Jaltario.Utils;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Profile;

namespace Jaltario.ViewModels.Search
{
    [DemoMarker(false)]
    public class SearchServiceViewModel : SearchViewModel
    {
        private readonly ISearchManager _searchManager;
        private readonly IProfileManager _profileManager;

        /// <summary>
        /// Search context for this page; its IsAutoPayment and CategoryId filter every search, and
        /// it is handed to a payment element when one is executed.
        /// </summary>
        private ServicesPaymentParameters _parameter;

        public ServicesPaymentParameters Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value)) return;
                _parameter = value;
                NotifyOfPropertyChange("Parameter");
            }
        }

        /// <summary>
        /// Read from the profile's selected region on each access; this class raises no change
        /// notification for it.
        /// </summary>
        public string Region { get { return _profileManager.SelectedRegion.Description; } }

        public SearchServiceViewModel(ISearchManager searchManager, IProfileManager profileManager,
            IMessageDialogService messageDialogService, IStatusMessageService statusMessageService,IServicePaymentManager servicePaymentManager)
            : base(messageDialogService, statusMessageService)
        {
            _searchManager = searchManager;
            _profileManager = profileManager;
        }

        protected override void SetupEmptySearch()
        {
            SearchText = string.Empty;
            SearchResults = null;
            // A missing Parameter falls back to the normal state rather than the auto-payment one.
            PageState = (Parameter?.IsAutoPayment ?? false)
                ? SearchServisePageState.NormalForAutoPayment
                : SearchServisePageState.Normal;
        }

        protected override async Task<List<object>> GetServerSearchResult(string searchText)
        {
            var searchResult = await _searchManager.Search(searchText, Parameter.IsAutoPayment, Parameter.CategoryId);
            return GenerateSearchResult(searchResult);
        }

        protected override List<object> GetLifeSearchResult(string searchText)
        {
            var searchResult = _searchManager.LifeSearch(searchText, Parameter.IsAutoPayment, Parameter.CategoryId);
            return GenerateSearchResult(searchResult);
        }

        /// <summary>
        /// Builds the bound list in a fixed order. For example, 2 services and 7 recent payments
        /// give a header, the 2 services, an empty-string separator, a second header and the first
        /// 5 payments, which is 10 entries. A null tuple or null lists count as zero, so the result
        /// is an empty list and never null.
        /// </summary>
        private List<object> GenerateSearchResult(Tuple<List<HistoryOperation>, List<ServicePaymentElementViewModel>> searchResults )
        {
            var result = new List<object>();

            var countPayments = searchResults?.Item1?.Count ?? 0;
            var countOserv = searchResults?.Item2?.Count ?? 0;

            if (countOserv != 0)
            {
                result.Add(LocalizeStrings.Get("Остальные"));
                result.AddRange(searchResults.Item2);
            }
            if (countPayments != 0)
            {
                // The separator is added only when both groups are present, so a payments-only
                // result starts directly with its header.
                if(countOserv > 0)
                    result.Add(string.Empty);
                result.Add(LocalizeStrings.Get("Недавние платежи"));
                // Recent payments are capped at five regardless of how many the manager returns.
                var items = searchResults.Item1.Take(5);
                result.AddRange(items);
            }
            return result;
        }

        public void ElementSelected(object clickedItem)
        {
            
            // Header and separator strings in the list match neither check, so tapping them does
            // nothing.
            if (clickedItem is IPaymentElement)
            {
                PaymentElementSelected((IPaymentElement)clickedItem);
                return;
            }
            if (clickedItem is HistoryOperation)
            {
                HistoryElementSelected((HistoryOperation)clickedItem);
                return;
            }
        }

        public async void PaymentElementSelected(IPaymentElement element)
        {
            // The execution runs through the base AddTask wrapper, which reports cancellation
            // separately from the result. Cancellation or a null navigation parameter ends the
            // flow without navigating.
            var paymentParametersTask = AddTask(element.Execute(Parameter));
            var paymentParameters = await paymentParametersTask;

            if (paymentParameters.IsCanceled)
                return;

            var navigatorParameter = paymentParameters.Result;

            if (navigatorParameter == null) return;

            ServicePaymentNavigator.NavigateTo(navigatorParameter);
        }

        private void HistoryElementSelected(HistoryOperation operation)
        {
            // The analytics event records the operation's form type before the page navigates to
            // that operation's history view.
            this.AnalyticsManager.WithParam("Operation Type", operation.Form.Value.ToString()).SendEvent("SearchService History Operation Click");
            OperationHistoryNavigator.NavigateTo(operation);
        }

        public void StartJurPayment()
        {
            var data = new PayParameters
            {
                PaymentType = PaymentFormType.JurPayment,
                Header = LocalizeStrings.Get("Перевод организации по реквизитам")
            };
            // The current search text is passed on as the account number for the transfer by
            // organization details.
            data.AddCustomParameter(new JurPaymentParams() { AccountNumber = SearchText });

            this.NavigationService.NavigateToViewModel<PaymentViewModel>(data);
        }

        public void SelectRegion()
        {
            NavigationService.NavigateToViewModel<RegionsListViewModel>();
        }
    }
}
