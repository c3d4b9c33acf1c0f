/*
 * Lists payment categories and providers for a services payment screen, loading them in pages. If
 * Parameter already carries Payments, those are shown; otherwise the service payment manager is
 * asked for the next page, using the count loaded so far as the offset. A shared "more" element is
 * appended after every full page, and its action loads the next page. The region id is remembered
 * at initialization; if the profile's region differs when the screen is activated again, both
 * lists are cleared and loading restarts from the first page. Selecting an element executes it
 * with Parameter and navigates to what it returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Components.Navigators;
using Jaltario.ServicePayment;
using Jaltario.Utils;

namespace Jaltario.ViewModels.Payments.ServicesPayment
{
    [DemoMarker(false)]
    public sealed class ServicesPaymentViewModel : PopupLoadingViewModel
    {
        /// <summary>
        /// Used both as the request size and as the test for the "more" element: a page of exactly
        /// 20 items shows it, and a page of 7 does not.
        /// </summary>
        const int PaginationSize = 20;

        readonly IProfileManager _profileManager;
        readonly IServicePaymentManager _servicePaymentsManager;
        readonly IPaymentElement _moreElement;
        /// <summary>
        /// Holds every item loaded so far, and its Count is the offset for the next request; after
        /// two full pages the next request starts at 40.
        /// </summary>
        readonly List<IPaymentElement> _elements;
        /// <summary>
        /// Region id that the current list was loaded for, compared on each activation.
        /// </summary>
        string _loadedRegionId;

        ServicesPaymentParameters _parameter;
        public ServicesPaymentParameters Parameter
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

        ObservableCollection<IPaymentElement> _paymentElements;        
        public ObservableCollection<IPaymentElement> PaymentElements
        {
            get { return _paymentElements; }
            set
            {
                if (Equals(_paymentElements, value))
                    return;
                _paymentElements = value;
                NotifyOfPropertyChange(() => PaymentElements);
            }
        }

        public ServicesPaymentViewModel(IProfileManager profileManager,
                                        IServicePaymentManager servicePaymentManager)
        {
            _profileManager = profileManager;
            _servicePaymentsManager = servicePaymentManager;
            _elements = new List<IPaymentElement>();
            // One instance is reused for every page, so it can be removed and re-added at the end
            // of the list.
            _moreElement = new MorePaymentElement(() =>
            {
                LoadPayments();
            });
        }

        protected override async void OnInitialize()
        {
            base.OnInitialize();
            _loadedRegionId = _profileManager.SelectedRegion.Id;
            await AddTask(LoadPayments());
        }

        protected override async void OnActivate()
        {
            base.OnActivate();

            if (_loadedRegionId != _profileManager.SelectedRegion.Id)
            {
                // Clearing _elements resets the request offset to zero, so the reload starts from
                // the first page of the new region.
                _elements.Clear();
                PaymentElements.Clear();
                await AddTask(LoadPayments());
            }
        }

        public async Task LoadPayments()
        {
            var payments = Parameter?.Payments;

            if (payments == null)
            {
                // Only reached when Parameter has no Payments; Parameter itself must be set,
                // because its Id, flag and the current offset are read here.
                var result = await _servicePaymentsManager.GetCategoriesAndProviders(Parameter.Id,
                                                                                     Parameter.IsAutoPayment,
                                                                                     PaginationSize,
                                                                                     _elements.Count);
                payments = result;
            }

            if (payments != null)
            {
                _elements.AddRange(payments);

                // The first page builds a new collection from all loaded items. Later pages first
                // remove the "more" element, then append only the new items, so "more" can be
                // re-added at the end.
                if (PaymentElements == null || PaymentElements.Count == 0)
                {
                    PaymentElements = new ObservableCollection<IPaymentElement>(_elements);
                }
                else
                {
                    PaymentElements.Remove(_moreElement);
                    foreach (var paymentElement in payments)
                    {
                        PaymentElements.Add(paymentElement);
                    }
                }

                if (payments.Count() == PaginationSize)
                {
                    PaymentElements.Add(_moreElement);
                }
            }
        }

        public async void PaymentElementSelected(IPaymentElement element)
        {
            // Goes through AddTask like loading does; a canceled run ends without navigating.
            var response = await AddTask(element.Execute(Parameter));
            if (response.IsCanceled)
                return;

            // A null result means the element produced nothing to navigate to.
            if (response.Result != null)
            {
                ServicePaymentNavigator.NavigateTo(response.Result);
            }
        }

        public void Search()
        {
            // The search screen gets a new parameter object that copies only the category, the
            // auto-payment flag and the source product.
            var parameter = new ServicesPaymentParameters
            {
                CategoryId = Parameter.CategoryId,
                IsAutoPayment = Parameter.IsAutoPayment,
                FromProductId = Parameter.FromProductId
            };
            NavigationService.NavigateToViewModel<Search.SearchServiceViewModel>(parameter);
        }
    }
}
