/*
 * Shows the user's auto-payments as a list and lets them open one or start a new one. The list is
 * fetched once, when the screen is initialized, through the auto-payment manager. The result sets
 * both the list and a page state that switches between empty and non-empty views. Selecting an
 * entry opens the details screen for that payment. Creating one opens the payment selection screen
 * in auto-payment mode and passes on the source product from Parameter, if one was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Caliburn.Micro;
using Jaltario.Api;
using Jaltario.AutoPayments;
using Jaltario.Common;
using Jaltario.Common.Utils;
using Jaltario.ViewModels.Payments.Abstract;

namespace Jaltario.ViewModels.Payments.AutoPayment
{
    public class AutoPaymentsViewModel : PopupLoadingViewModel
    {
        readonly IAutoPaymentManager _autoPaymentManager;

        AutoPaymentsPaymentParameters _parameter;
        public AutoPaymentsPaymentParameters Parameter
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

        AutoPaymentsPageState _pageState;
        public AutoPaymentsPageState PageState
        {
            get { return _pageState; }
            set
            {
                if (_pageState == value)
                    return;
                Set(ref _pageState, value);
                NotifyOfPropertyChange(() => PageState);
            }
        }

        IList<RegularPayment> _autoPayments;
        public IList<RegularPayment> AutoPayments
        {
            get { return _autoPayments; }
            set
            {
                if (Equals(_autoPayments, value))
                    return;
                _autoPayments = value;
                NotifyOfPropertyChange(() => AutoPayments);
            }
        }

        public AutoPaymentsViewModel(IAutoPaymentManager autoPaymentManager)
        {
            _autoPaymentManager = autoPaymentManager;
        }
       

        /// <summary>
        /// Runs only on first initialization, so returning to this screen does not refresh the
        /// list.
        /// </summary>
        protected override async void OnInitialize()
        {
            base.OnInitialize();
            await Load();
        }

        public override async System.Threading.Tasks.Task Load(bool isMustUpdate = false, CancellationToken token = new CancellationToken())
        {
            // The manager call goes through AddTask from the base class. A canceled result returns
            // early and leaves the current list and page state unchanged.
            var response = await AddTask(_autoPaymentManager.GetAutoPaymentListAsync());
            if (response.IsCanceled)
                return;

            var autoPayments = response.Result;
            AutoPayments = autoPayments?.ToList();
            // Only a list with zero items gives Empty. A null result leaves AutoPayments null, and
            // because null != 0 is true, the state becomes IsNotEmpty.
            PageState = AutoPayments?.Count != 0 ? AutoPaymentsPageState.IsNotEmpty : AutoPaymentsPageState.Empty;
        }

        public void SelectAutoPayment(RegularPayment autoPayment)
        {
            // The selected payment object itself is the navigation parameter for the details
            // screen.
            NavigationService.NavigateToViewModel<AutopaymentDetailsViewModel>(autoPayment);
        }

        public async void AppBarButtonCreateAutoPaymentClick()
        {
            CreateAutoPayment();
        }

        public void CreateAutoPayment()
        {
            // A null Parameter gives a null FromProductId, so the selection screen gets no
            // preselected source product.
            var parameter = new SelectPaymentParameters
            {
                Title = LocalizeStrings.Get("ПОДКЛЮЧЕНИЕ АВТОПЛАТЕЖА"),
                FromProductId = Parameter?.FromProductId,
                IsAutoPayment = true
            };
            NavigationService.NavigateToViewModel<SelectPaymentViewModel>(parameter);
        }
    }
}
