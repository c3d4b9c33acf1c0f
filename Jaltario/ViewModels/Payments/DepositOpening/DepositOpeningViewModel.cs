/*
 * Runs a deposit-opening screen. It fetches deposits from the deposit-opening manager and wraps
 * each one in a DepositViewModel. It keeps only the deposits that have at least one available
 * currency and whose full info loads, then lets the user pick one. OnInitialize sets the promo
 * panel visibility and queues the first Load, and ActivatePromoCode queues a reload after a promo
 * code is activated. Next packs the selected deposit into PayParameters and navigates to
 * PaymentViewModel. Parameter is shared by every analytics event and by the payment's analytics
 * type name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Windows.UI;
using Windows.UI.Xaml;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.DepositOpening;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Utils;

namespace Jaltario.ViewModels.Payments.DepositOpening
{
	[DemoMarker(false)]
	public class DepositOpeningViewModel : PopupLoadingViewModel, IDepositPropertiesEditable
	{
		private readonly IDepositOpeningManager _depositOpeningManager;
		private readonly IResourcesManager _resourcesManager;
		private readonly IUserConfigurations _userConfigurations;
        private readonly IAppConfigurations _appConfigurations;
        private readonly IWindowManager _windowManager;

	    /// <summary>
	    /// Text passed to analytics as the "from" value, and appended to the payment's analytics
	    /// type name; compared ordinally, so a change in case alone counts as a change.
	    /// </summary>
	    private string parameter;
	    public string Parameter
	    {
	        get { return parameter; }
            set
            {
                if (String.Equals(parameter, value, StringComparison.Ordinal))
                {
                    return;
                }

                parameter = value;
                NotifyOfPropertyChange(() => Parameter);
            }
	    }

	    private Visibility promoPanelVisibility;
	    public Visibility PromoPanelVisibility
	    {
	        get { return promoPanelVisibility; }
	        set
	        {
	            if (promoPanelVisibility == value)
	            {
	                return;
	            }

	            promoPanelVisibility = value;
	            NotifyOfPropertyChange(() => PromoPanelVisibility);
	        }
	    }

	    private ObservableCollection<DepositViewModel> _depositList;
		public ObservableCollection<DepositViewModel> DepositList
		{
			get
			{
				return _depositList;
			}

			set
			{
				if (Equals(_depositList, value))
				{
					return;
				}

				_depositList = value;
				NotifyOfPropertyChange(() => DepositList);
			}
		}

		private DepositViewModel _selectedItem;
		public DepositViewModel SelectedItem
		{
			get
			{
				return _selectedItem;
			}

			set
			{
			    if (Equals(_selectedItem, value))
				{
					return;
				}

			    // A null assignment keeps the current selection, but the change notification below
			    // still fires, so a binding that pushed null reads the kept item back.
			    if (value == null)
			    {
			        // do nothing, because we don't want to set SelectedItem to null
			    }
			    else
			    {
			        Set(ref _selectedItem, value);
			        // Runs after the field holds the new item, so the item refreshes itself only
			        // once it is the current selection.
			        _selectedItem.UpdateSelectedDeposit();
			    }

			    NotifyOfPropertyChange(() => SelectedItem);
			}
		}

		private Currency _selectedCurrency;
		public Currency SelectedCurrency
		{
			get
			{
				return _selectedCurrency;
			}

			set
			{
				if (Equals(_selectedCurrency, value))
				{
					return;
				}

				_selectedCurrency = value;
				NotifyOfPropertyChange(() => SelectedCurrency);
			}
		}

		private long _startSum;

		public long StartSum
		{
			get
			{
				return _startSum;
			}
			set
			{
				if (_startSum == value)
				{
					return;
				}
				_startSum = value;
				NotifyOfPropertyChange(() => StartSum);
			}
		}

		private Period _selectedPeriod;
		public Period SelectedPeriod
		{
			get
			{
				return _selectedPeriod;
			}
			set
			{
				if (Equals(_selectedPeriod, value))
				{
					return;
				}
				_selectedPeriod = value;
				NotifyOfPropertyChange(() => SelectedPeriod);
			}
		}

		// hide panels until select choose
		private Visibility _selectPanelVisibility = Visibility.Collapsed;
		public Visibility SelectPanelVisibility
		{
			get
			{
				return _selectPanelVisibility;
			}
			set
			{
				if (_selectPanelVisibility == value)
				{
					return;
				}
				_selectPanelVisibility = value;
				NotifyOfPropertyChange(() => SelectPanelVisibility);
			}
		}

        public DepositOpeningViewModel(IDepositOpeningManager depositOpeningManager, IResourcesManager resourcesManager, 
            IUserConfigurations userConfigurations, IAppConfigurations appConfigurations, IWindowManager windowManager)
		{
			_depositOpeningManager = depositOpeningManager;
            _resourcesManager = resourcesManager;
		    _userConfigurations = userConfigurations;
		    _appConfigurations = appConfigurations;
		    _windowManager = windowManager;

		    DepositList = new BindableCollection<DepositViewModel>();
			// Default currency until the user or a deposit changes it.
			SelectedCurrency = CurrenciesDictionary.RUB;
		}

        protected override async void OnInitialize()
        {
            base.OnInitialize();
            // The promo panel shows only when both the user flag and the app flag are on; if
            // either is off it stays collapsed.
            PromoPanelVisibility = _userConfigurations.ClientPromoCodeMobile && _appConfigurations.PromoDepositOpening ? Visibility.Visible : Visibility.Collapsed;
            // The first load does not force an update; the token comes from the task wrapper.
            await AddTask(t => Load(false, t));
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            SendAnalyticsEvent("Main Deposit Conditions Show");
        }

        public override void SetStatusBarColors()
        {
            SystemComponentsManager.SetStatusBarBackgroundColor(_resourcesManager.SbGreenColor);
            SystemComponentsManager.SetStatusBarForegroundColor(Colors.White.ToString());
        }

		public override async Task Load(bool isMustUpdate = false, CancellationToken token = new CancellationToken())
		{
			var deposits = await _depositOpeningManager.GetDepositsList();
		    // Cancellation is checked after each await, so a cancelled load leaves the current
		    // list and selection as they were.
		    if (token.IsCancellationRequested)
		    {
                return;
		    }

		    // A null list means the deposits could not be fetched, so the screen navigates back
		    // instead of showing an empty list.
		    if (deposits == null)
            {
		        NavigationService.SafeGoBack(this);
                return;
		    }

            // The marker on each deposit uses a different user flag than the promo panel, so the
            // two can differ.
            var canShowPromoMarker = _userConfigurations.CreatePromoAccountOpeningClaimMobileService && _appConfigurations.PromoDepositOpening;

            var depositViewModels = deposits
                .Select(d => new DepositViewModel(d, _depositOpeningManager, canShowPromoMarker, this));

            var depositList = depositViewModels.Where(d => !d.AvailableCurrencies.IsEmpty()).ToList();            

		    // Each deposit is mapped to its own LoadFullInfo task, so all loads run at once; if
		    // any task faults, awaiting WhenAll throws and DepositList is not replaced.
		    var deposit2IsLoaded = depositList
                .ToDictionary(deposit => deposit, deposit => deposit.LoadFullInfo());
            
		    await Task.WhenAll(deposit2IsLoaded.Values);

		    if (token.IsCancellationRequested)
		    {
		        return;
		    }

            // Removal is from the separate list, not the dictionary being enumerated. For example,
            // with deposits A, B and C where only B's load returns false, the list becomes A and
            // C, in their original order.
            foreach (var key in deposit2IsLoaded.Keys)
		    {
		        if (deposit2IsLoaded[key].Result == false)
		        {
		            depositList.Remove(key);
		        }
		    }
        
            DepositList = new BindableCollection<DepositViewModel>(depositList);
            // The selection is cleared through the field, because the setter ignores null; the
            // explicit notification then tells the view that nothing is selected.
            _selectedItem = null;
            NotifyOfPropertyChange(() => SelectedItem);
		}

		public void Next()
		{
		    // Without a selection, Next does nothing and sends no analytics event.
		    if (SelectedItem == null)
		    {
		        return;
		    }

            SendAnalyticsEvent("Main Deposit Open Click");

		    var depositPayParams = new PayParameters
		    {
		        PaymentType = PaymentFormType.DepositOpening,
                Header = LocalizeStrings.Get("ОТКРЫТИЕ ВКЛАДА"),
                TypeAnalyticsName = string.Format("{0} {1}", PaymentFormType.DepositOpening, Parameter)		        
		    };
            // The selected DepositViewModel itself goes along as the deposit properties, so the
            // payment flow reads the values the user set on it.
            depositPayParams.AddCustomParameter(new AccountOpeningParams
		    {
		        Deposit = SelectedItem.Deposit,
                DepositProperties = SelectedItem,
		        Rate = SelectedItem.Rate
		    });

            NavigationService.NavigateToViewModel<PaymentViewModel>(depositPayParams);
		}

        public async void ActivatePromoCode()
        {
            SendAnalyticsEvent("Main Deposit PromoCode Click");

            // Waits until the promo popup closes. The status bar colors are set again afterwards,
            // and a reload with a forced update follows only when a promo code was activated.
            var promoActivationVms = await _windowManager.ShowViewModelAsync<PromoActivationViewModel>();

            SetStatusBarColors();

            if (promoActivationVms.IsPromoActivated == false)
            {
                return;
            }

            await AddTask(t => Load(true, t));
        }

        private void SendAnalyticsEvent(string eventName)
        {
            // A null or empty Parameter is sent as "none", so every event always carries a "from"
            // value.
            var from = String.IsNullOrEmpty(Parameter) ? "none" : Parameter;
            AnalyticsManager.WithParam("from", from).SendEvent(eventName);
        }
	}
}
