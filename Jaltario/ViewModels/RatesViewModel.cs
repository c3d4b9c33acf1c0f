/*
 * Shows buy and sell rates of USD, EUR and four metal rows against RUB, and opens the currency and
 * metal exchange pages. On activation Load fetches rates once through the rate manager inside
 * AddTask and writes each row's Buy and Sell text; later calls fetch again only when isMustUpdate
 * is true. Clean blanks every row and clears the loaded flag, and Load calls it before refilling.
 * Both navigation commands check demo mode, send an analytics event, record a group statistic when
 * IsGroup is set, then navigate through the messages manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ApiObjects;
using Jaltario.Api;
using Jaltario.Common;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Core.Mvvm;
using Jaltario.CreateIma.ViewModels;
using Jaltario.DataBase;
using Jaltario.GeneralGroups;
using Jaltario.Model.Success;
using Jaltario.ViewModels.Payments.InternalPayment;

namespace Jaltario.ViewModels
{
    public class RatesViewModel : LoadingViewModelBase
    {
        private readonly IRateManager _rateManager;
        /// <summary>
        /// Set only after a fetch that returned a result; with IsLoading it keeps Load from
        /// fetching again.
        /// </summary>
        private bool _isLoaded;
        private readonly IMessagesManager _messagesManager;
        private readonly IGeneralGroupsStatisticsManager _generalGroupsStatisticsManager;

        /// <summary>
        /// Every rate pair is looked up with this currency on one side.
        /// </summary>
        private readonly Currency _currentCurrency;
        private bool _isGroup;

        public bool IsGroup
        {
            get { return _isGroup; }
            set
            {
                if (_isGroup == value)
                    return;
                _isGroup = value;
                NotifyOfPropertyChange("IsGroup");
            }
        }

        private List<CurrencyRowViewModel> _currencies;

        public List<CurrencyRowViewModel> Currencies
        {
            get { return _currencies; }
            set
            {
                // Lists are compared by reference, so only assigning a different list notifies;
                // row text changes are notified by the rows themselves.
                if (Equals(_currencies, value))
                    return;
                _currencies = value;
                NotifyOfPropertyChange("Currencies");
            }
        }

        private List<CurrencyRowViewModel> _metalls;

        public List<CurrencyRowViewModel> Metalls
        {
            get { return _metalls; }
            set
            {
                if (Equals(_metalls, value))
                    return;
                _metalls = value;
                NotifyOfPropertyChange("Metalls");
            }
        }

        public RatesViewModel(IRateManager rateManager, IMessagesManager messagesManager,
            IGeneralGroupsStatisticsManager generalGroupsStatisticsManager)
        {
            _rateManager = rateManager;
            _messagesManager = messagesManager;
            _generalGroupsStatisticsManager = generalGroupsStatisticsManager;
            _currentCurrency = CurrenciesDictionary.RUB;

            // Rows are built once here; Load only updates their text and never replaces the lists.
            Currencies = new List<CurrencyRowViewModel>
            {
                new CurrencyRowViewModel(CurrenciesDictionary.USD),
                new CurrencyRowViewModel(CurrenciesDictionary.EUR),
            };
            Metalls = new List<CurrencyRowViewModel>
            {
                new CurrencyRowViewModel(CurrenciesDictionary.AUR),
                new CurrencyRowViewModel(CurrenciesDictionary.ARG),
                new CurrencyRowViewModel(CurrenciesDictionary.PTR),
                new CurrencyRowViewModel(CurrenciesDictionary.PDR),
            };
        }

        protected override async void OnActivate()
        {
            base.OnActivate();
            // Called with defaults, so re-activating after a successful load does not fetch again.
            await Load();
        }

        public override async Task Load(bool isMustUpdate = false, CancellationToken token = new CancellationToken())
        {
            // First activation fetches; a later call with isMustUpdate false is skipped; any call
            // while a load runs is skipped.
            if ((!_isLoaded || isMustUpdate) && !IsLoading)
            {
                var rates = await AddTask(_rateManager.GetRatesAsync(isMustUpdate));

                // A canceled or null result keeps the rows as they were.
                if (!rates.IsCanceled && rates.Result!=null)
                {
                    // Clean clears _isLoaded, so it is set back to true right after.
                    Clean();
                    _isLoaded = true;
                    foreach (var crowViewModel in Currencies.Concat(Metalls))
                    {
                        // Buy reads From.Amount of the RUB-to-row pair and Sell reads To.Amount of
                        // the row-to-RUB pair; the first match wins and a missing pair passes an
                        // empty string to ParseServer.
                        var loadRow =
                            rates.Result.FirstOrDefault(
                                x => x.From.Code == _currentCurrency.Code && x.To.Code == crowViewModel.Currency.Code);
                        var sellRow =
                            rates.Result.FirstOrDefault(
                                x => x.From.Code == crowViewModel.Currency.Code && x.To.Code == _currentCurrency.Code);

                        // The pattern {0:0.00} in .NET formatting shows 92.5 as 92.50.
                        crowViewModel.Buy = (loadRow?.From?.Amount ?? string.Empty).ParseServer().ToDisplayString("{0:0.00}");
                        crowViewModel.Sell =
                            (sellRow?.To?.Amount ?? string.Empty).ParseServer().ToDisplayString("{0:0.00}");
                    }
                }
            }
        }

        public void OpenBuySellCurrencyPage()
        {
            // Order is demo check, analytics, group statistic, then navigation.
            DemoService.CheckDemoMode();
            AnalyticsManager.WithParam("FromGroup", IsGroup).SendEvent("Courses Buy Click");
            if (IsGroup)
            {
                _generalGroupsStatisticsManager.SaveAction(GeneralGroupsStatisticActionType.ExchageCurrency);
            }

            // Navigation is passed as a callback, so the messages manager decides whether and when
            // it runs.
            _messagesManager.ExecuteUdboSensitiveAction(() =>
            {
                NavigationService.NavigateToViewModel<BuySellCurrencyViewModel>(null);
            });
        }

        /// <summary>
        /// Same sequence as OpenBuySellCurrencyPage, with a metal event name and statistic type.
        /// </summary>
        public void BuySellIma()
        {
            DemoService.CheckDemoMode();
            AnalyticsManager.WithParam("FromGroup", IsGroup).SendEvent("Metal Add Click");
            if (IsGroup)
            {
                _generalGroupsStatisticsManager.SaveAction(GeneralGroupsStatisticActionType.ExchangeMetal);
            }

            _messagesManager.ExecuteUdboSensitiveAction(() =>
            {
                NavigationService.NavigateToViewModel<Jaltario.ViewModels.Payments.Ima.ImaBuySellViewModel>(null);
            });
        }

        public void Clean()
        {
            // Clearing the flag makes the next plain Load fetch again.
            _isLoaded = false;
            foreach (var row in Currencies.Concat(Metalls))
            {
                row.Buy = string.Empty;
                row.Sell = string.Empty;
            }
        }
    }
}
