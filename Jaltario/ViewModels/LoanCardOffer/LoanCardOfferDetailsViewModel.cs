/*
 * Lists loan-card offer options from ILoanCardOfferManager and starts the payment flow for the
 * option the user picks. Activation calls LoadOptions, which runs the fetch through AddTask.
 * LoadOptions then either replaces Options with the result or navigates back when the result is
 * empty. It shows the app bar only while Options holds items. StartPayment wraps the chosen option
 * in pay parameters and starts IPayService. If the step succeeds, it navigates to the map view
 * with that step.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Interfaces;
using Jaltario.Interfaces.Data;
using Jaltario.LoanOffers;
using Jaltario.Map;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.ViewModels.Map;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.LoanCardOffer
{
    public class LoanCardOfferDetailsViewModel : PopupLoadingViewModel
    {
        private readonly IPayService _payService;
        private readonly ILoanCardOfferManager _loanCardOfferManager;

        private ObservableCollection<LoanCardOfferStageTypeOption> _options;

        public ObservableCollection<LoanCardOfferStageTypeOption> Options
        {
            get { return _options; }
            set
            {
                // Assigning the same collection instance raises no change notification.
                if (Equals(_options, value))
                    return;

                _options = value;
                NotifyOfPropertyChange("Options");
            }
        }

        /// <summary>
        /// The app bar stays collapsed until LoadOptions sees at least one option.
        /// </summary>
        private Visibility _appBarVisibility = Visibility.Collapsed;

        public Visibility AppBarVisibility
        {
            get { return _appBarVisibility; }
            set
            {
                if (_appBarVisibility == value)
                    return;

                _appBarVisibility = value;
                NotifyOfPropertyChange("AppBarVisibility");
            }
        }


        public LoanCardOfferDetailsViewModel(ILoanCardOfferManager loanCardOfferManager, IPayService payService)
        {
            _payService = payService;
            _loanCardOfferManager = loanCardOfferManager;
            Options = new ObservableCollection<LoanCardOfferStageTypeOption>();
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // LoadOptions is not awaited here, so activation returns before the options arrive.
            // Options and AppBarVisibility are updated later, when the fetch completes.
            LoadOptions();
        }

        /// <summary>
        /// isMustUpdate is passed through to GetOptionsAsync.
        /// </summary>
        public async Task LoadOptions(bool isMustUpdate = false,CancellationToken token = new CancellationToken())
        {
            // A cancelled fetch returns early, leaving Options and AppBarVisibility untouched.
            var optionsTask = await AddTask(_loanCardOfferManager.GetOptionsAsync(isMustUpdate));
            if (optionsTask.IsCanceled)
                return;

            var options = optionsTask.Result;
            // On an empty result, Options keeps its previous content. The visibility check below
            // is therefore based on those earlier items.
            if (!options.IsEmpty())
                Options = new ObservableCollection<LoanCardOfferStageTypeOption>(options);
            else
                NavigationService.SafeGoBack(this);

            AppBarVisibility = Options.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// A null selection does nothing.
        /// </summary>
        public async void StartPayment(LoanCardOfferStageTypeOption selectedItem)
        {
            if (selectedItem != null)
            {
                var payParameters = new PayParameters
                {
                    Header = LocalizeStrings.Get("ОФОРМЕЛЕНИЕ КРЕДИТНОЙ КАРТЫ"),
                    PaymentType = PaymentFormType.OnlineLoanCardOffer
                };
                // The selected option reaches the payment flow as a custom parameter.
                payParameters.AddCustomParameter(new LoanCardOfferParams { CardOfferOptions = selectedItem});

                // A cancelled start returns without navigating.
                var taskPayStep = await AddTask(_payService.Start(payParameters));
                if (taskPayStep.IsCanceled)
                    return;

                var payStep = taskPayStep.Result;
                // Navigation happens only for a non-null, successful step. The navigation type is
                // passed as the enum member's name.
                if (payStep != null && payStep.IsSuccess)
                    NavigationService.NavigateToViewModel<MapViewModel>(payStep, MapViewModelNavigationType.LoanCardOffer.ToString());
            }
        }
    }
}
