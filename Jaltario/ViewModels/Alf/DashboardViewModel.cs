/*
 * Fills a dashboard with savings targets, this month's expenses, a thanks amount and a total
 * across the user's products. Targets, expenses and thanks are loaded once in OnInitialize. The
 * total is recomputed in OnActivate each time the page is shown again. Setters raise change
 * notifications only when the value actually differs. GoToTargetCreating uses the bank service
 * looked up in OnInitialize, so it relies on initialization having run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Jaltario.Alf;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.ViewModels.Products;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Alf
{
    public class DashboardViewModel : ViewModelBase
    {
        private readonly IBankServicesManager _bankServicesManager;
        private readonly IProductsManager _productsManager;
        private readonly IAlfManager _alfManager;
        private readonly IDemoService _demoService;
        private readonly ICapabilitiesService _capabilitiesService;
        private readonly IUserConfigurations _userConfigurations;
        private readonly IUserSettings _userSettings;
        /// <summary>
        /// Stays null until OnInitialize looks up the target-creation service; GoToTargetCreating
        /// is its only user.
        /// </summary>
        private IBankService _targetOpening;
        private string _allFinancesSum;

        public string AllFinancesSum
        {
            get { return _allFinancesSum; }
            set
            {
                // The ordinal check skips the notification when the text is unchanged, so the
                // bound view does not refresh for nothing.
                if (string.Equals(_allFinancesSum, value, StringComparison.Ordinal)) return;
                _allFinancesSum = value;
                NotifyOfPropertyChange("AllFinancesSum");
            }
        }

        private ObservableCollection<Target> _targets;

        public ObservableCollection<Target> Targets
        {
            get { return _targets; }
            set
            {
                if (Equals(_targets, value)) return;
                _targets = value;
                NotifyOfPropertyChange("Targets");
            }
        }

        public string ExpensesForMonth
        {
            // Built on every read: a localized prefix plus the current month's full name from the
            // current culture, lowercased. Under an English culture in March this gives the prefix
            // followed by "march".
            get { return string.Format("{0} {1}", LocalizeStrings.Get("Расходы за"), DateTime.Now.ToString("MMMM").ToLower()); }
        }

        public bool AlfIsEnabled
        {
            // Read from the configuration on every get rather than cached, so it follows the
            // current permission value.
            get { return (bool)_userConfigurations.AlfPermission; }
        }

        public bool TargetIsEnabled
        {
            get { return (bool)_userConfigurations.TargetsPermission; }
        }

        private string _expensesForMonthSum;

        public string ExpensesForMonthSum
        {
            get { return _expensesForMonthSum; }
            set
            {
                if (string.Equals(_expensesForMonthSum, value, StringComparison.Ordinal)) return;
                _expensesForMonthSum = value;
                NotifyOfPropertyChange("ExpensesForMonthSum");
            }
        }

        private string _thanks;

        public string Thanks
        {
            get { return _thanks; }
            set
            {
                if (string.Equals(_thanks, value, StringComparison.Ordinal)) return;
                _thanks = value;
                NotifyOfPropertyChange("Thanks");
            }
        }

        private int _selectedHubIndex;

        public int SelectedHubIndex
        {
            get { return _selectedHubIndex; }
            set
            {
                if (_selectedHubIndex == value) return;
                _selectedHubIndex = value;
                NotifyOfPropertyChange("SelectedHubIndex");
            }
        }

        public Visibility PartnersVisible
        {
            // Evaluated on each read with no change notification, so the view sees the demo state
            // as it was when it bound.
            get { return _demoService.IsDemo ? Visibility.Collapsed : Visibility.Visible; }
        }

        public Visibility TargetCreateVisible
        {
            get { return TargetIsEnabled ? Visibility.Visible : Visibility.Collapsed; }
        }

        public DashboardViewModel(IBankServicesManager bankServicesManager, IProductsManager productsManager, IDemoService demoService,
            IAlfManager alfManager, ICapabilitiesService capabilitiesService, IUserConfigurations userConfigurations, IUserSettings userSettings)
        {
            _capabilitiesService = capabilitiesService;
            _bankServicesManager = bankServicesManager;
            _productsManager = productsManager;
            _demoService = demoService;
            _alfManager = alfManager;
            _userConfigurations = userConfigurations;
            _userSettings = userSettings;
        }

        protected override async void OnInitialize()
        {
            _targetOpening = _bankServicesManager.GetServiceByType(BankServiceType.CreateTarget);
            var targets = await _productsManager.LoadTargets();
            // A null load becomes an empty list, so after initialization Targets is never null and
            // the view binds to an empty collection.
            if (targets == null) targets = new List<Target>();
            Targets = new ObservableCollection<Target>(targets);

            var expenses = await _alfManager.LoadExpensesForCurrentMonth();
            // When expenses are null, the previous value stays, which is null on first load.
            if (expenses != null) ExpensesForMonthSum = expenses.ToString();

            var thanks = await _alfManager.ThanksAmount();
            // Assigned even when the call returns null, which clears any earlier value.
            Thanks = thanks;
        }

        /// <summary>
        /// Runs on every activation, so a change to the credit-card setting made in
        /// MyFinancesViewModel shows up in the total when the user returns.
        /// </summary>
        protected override async void OnActivate()
        {
            base.OnActivate();
            var products = await _alfManager.GetMiniProducts();

            if (products != null)
            {
                var showCreditCards = _userSettings.AlfShowCreditCards;
                // Credit products count only when the setting is on. Example: balances 1000 and
                // 500, where the 500 product IsCredit, give 1000 with the setting off and 1500
                // with it on.
                var sum = products.Where(x => showCreditCards || !(x.IsCredit)).Sum(x => x.BalanceInDouble);
                // The total is always labelled RUB, whatever the currencies of the summed
                // products.
                Money result = new Money { Amount = sum, Currency = CurrenciesDictionary.RUB };

                AllFinancesSum = result.ToString();
            }
        }

        public void GoToMyFinances()
        {
            NavigationService.NavigateToViewModel<MyFinancesViewModel>();
        }

        public void GoToAlf()
        {
            _demoService.CheckDemoMode();
            NavigationService.NavigateToViewModel<AlfViewModel>();
        }

        public async void GoToPartners()
        {
            // The GPS access check finishes before navigation, but its result is not used, so
            // navigation happens either way.
            await _capabilitiesService.CheckGpsAccess();
            NavigationService.NavigateToViewModel<Partners.PartnersViewModel>();
        }

        public void TargetOnClick(Target target)
        {
            NavigationService.NavigateToViewModel<ProductDetailsViewModel>(target, ProductType.Target.ToString());
        }

        public void GoToTargetCreating()
        {
            // Tags the invocation with the "dashboard" analytics parameter. _targetOpening must
            // already be set by OnInitialize.
            _targetOpening.WithAnalitycsParam("dashboard").Invoke();
        }
    }
}
