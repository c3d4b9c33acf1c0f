/*
 * Presents one deposit product for opening: the currencies it offers, the start sums and terms
 * available in the chosen currency, and the best interest rate matching the current choice.
 * Currency, start sum and period are kept in step with a parent editor given to the constructor.
 * Setters push values to the parent, and getters read them back from it, choosing a default and
 * writing it back when the parent holds none. The constructor derives currencies only from the
 * deposit itself, so LoadFullInfo must run before sums, periods and a nonzero rate can appear.
 * Every currency change rebuilds the sum and period lists from the loaded conditions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core.Extensions;
using Jaltario.DepositOpening;
using Jaltario.Payments.Steps;
using Jaltario.ViewModels;
using Caliburn.Micro;

namespace Jaltario.ViewModels.Payments.DepositOpening
{
    public class DepositViewModel : ViewModelBase, IDepositPropertiesEditable
    {
        private readonly IDepositOpeningManager _depositOpeningManager;
        private readonly IDepositPropertiesEditable _parent;
        private readonly bool _canShowPromoMarker;

        /// <summary>
        /// Detailed conditions fetched by LoadFullInfo; null until then, so sums and periods stay
        /// empty and Rate gives "0" or "" before loading.
        /// </summary>
        private List<ConditionItem> _conditionsList;

        #region property Deposit

        private Deposit _deposit;

        public Deposit Deposit
        {
            get { return _deposit; }
            set
            {
                if (Equals(_deposit, value)) return;
                _deposit = value;
                // PromoMarkerVisibility derives from the deposit, so it is raised along with it.
                NotifyOfPropertyChange(() => PromoMarkerVisibility);
                NotifyOfPropertyChange(() => Deposit);
            }
        }

        #endregion

        #region property PromoMarkerVisibility

        public Visibility PromoMarkerVisibility
        {
            get
            {
                // Visible only when the constructor allowed the marker and the deposit uses a
                // promo rate; a null deposit counts as having no promo rate.
                return _canShowPromoMarker && (Deposit?.UsePromoRate ?? false) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        #endregion

        #region property

        private Currency _selectedCurrency;

        public ObservableCollection<Currency> AvailableCurrencies { get; }

        public Currency SelectedCurrency
        {
            get
            {
                // Если меняется родительская валюта
                if (_selectedCurrency == _parent.SelectedCurrency)
                {
                    return _selectedCurrency;
                }

                // When the parent's currency differs from the cached one, the same currency is
                // looked up among those this deposit offers; if it is absent, the first offered
                // currency is taken and written back so the parent agrees.
                _selectedCurrency = AvailableCurrencies.FirstOrDefault(c => c == _parent.SelectedCurrency);
                if (_selectedCurrency == null)
                {
                    _selectedCurrency = AvailableCurrencies.FirstOrDefault();
                    _parent.SelectedCurrency = _selectedCurrency;
                }

                // Because of this step, reading the property after the parent switched currency
                // also rebuilds the start sums and periods.
                NotifyProperties();

                return _selectedCurrency;
            }
            set
            {
                // Null is ignored, leaving both the previous currency and the parent unchanged.
                if (value == null)
                {
                    return;
                }

                _selectedCurrency = value;

                // Передаем изменение в родительскую модель
                _parent.SelectedCurrency = _selectedCurrency;

                // Sums and periods depend on the currency, so they are rebuilt before the change
                // is announced.
                NotifyProperties();

                NotifyOfPropertyChange(() => SelectedCurrency);
                NotifyOfPropertyChange(() => Rate);
            }
        }

        #endregion

        #region property sums

        private List<int> _startSums = new List<int>();

        public List<int> StartSums
        {
            get { return _startSums; }
            set
            {
                if (Equals(_startSums, value)) return;
                _startSums = value;
                // IsSumSliderEnable depends on the list count, so it is raised whenever the list
                // is replaced.
                NotifyOfPropertyChange(() => IsSumSliderEnable);
                NotifyOfPropertyChange(() => StartSums);
            }
        }

        public long StartSum
        {
            get
            {
                // The parent is the source of truth; the field is refreshed on each read so that
                // Set in the setter compares against the parent's current value.
                _startSum = _parent.StartSum;
                return _startSum;
            }
            set
            {
                // The parent is updated before Set runs, so it receives the value even if the
                // field already holds it; Rate is raised either way because it filters by this
                // sum.
                _parent.StartSum = value;
                Set(ref _startSum, value);
                NotifyOfPropertyChange(() => Rate);
            }
        }

        public bool IsSumSliderEnable => StartSums.Count > 1;

        #endregion

        #region property period

        private ObservableCollection<Period> _periods = new ObservableCollection<Period>();
        private long _startSum;

        public ObservableCollection<Period> Periods
        {
            get { return _periods; }
            set
            {
                if (Equals(_periods, value)) return;
                _periods = value;
                NotifyOfPropertyChange(() => IsPeriodSliderEnabled);
                NotifyOfPropertyChange(() => Periods);
            }
        }

        public Period SelectedPeriod
        {
            get
            {
                // If the parent has no period yet, the first available one is chosen and stored
                // back in the parent, so the first read after periods load sets the default.
                _selectedPeriod = _parent.SelectedPeriod;

                if (_selectedPeriod != null)
                {
                    return _selectedPeriod;
                }

                _selectedPeriod = Periods?.FirstOrDefault();
                _parent.SelectedPeriod = _selectedPeriod;

                return _selectedPeriod;
            }
            set
            {
                _parent.SelectedPeriod = value;
                Set(ref _selectedPeriod, value);
                // Rate also filters by period, so it is announced after both the parent and the
                // field are updated.
                NotifyOfPropertyChange(() => Rate);
            }
        }

        public bool IsPeriodSliderEnabled => Periods.Count > 1;

        #endregion

        #region property IsPeriodPickerEnabled

        private Period _selectedPeriod;
        private bool _isPeriodPickerEnabled;

        public bool IsPeriodPickerEnabled
        {
            get { return _isPeriodPickerEnabled; }
            set
            {
                if (_isPeriodPickerEnabled == value) return;
                _isPeriodPickerEnabled = value;
                NotifyOfPropertyChange(() => IsPeriodPickerEnabled);
            }
        }

        #endregion

        #region property

        public string Rate
        {
            get
            {
                // An empty string marks a deposit without summary conditions; otherwise the rate
                // comes from the detailed conditions loaded by LoadFullInfo.
                if (Deposit.ConditionsList == null)
                {
                    return "";
                }

                // A condition matches when it is in the selected currency and its minimum amount
                // does not exceed the start sum; unless the deposit is unlimited, the selected
                // period must also lie from its FromPeriod up to, but excluding, its ToPeriod.
                var conditions = _conditionsList?
                    .Where(c => c.Currency == SelectedCurrency)
                    .Where(x => x.AmountOfDouble <= StartSum)
                    .Where(c => Deposit.Unlimited || (c.Period?.FromPeriod <= SelectedPeriod))
                    .Where(c => Deposit.Unlimited || (SelectedPeriod < c.Period?.ToPeriod));
                var rate = 0.0;
                if (conditions == null) return rate.ToString("0.##");
                // The highest rate among matching conditions wins, and a condition whose rate read
                // throws is skipped. For example, matches at 6.5 and 7.25 give "7.25", and no
                // match gives "0".
                foreach (var condition in conditions)
                    try
                    {
                        if (condition.InterestRateDouble > rate)
                            rate = condition.InterestRateDouble;
                    }
                    catch { }

                return rate.ToString("0.##");
            }
        }

        #endregion

        public DepositViewModel(Deposit deposit, IDepositOpeningManager depositOpeningManager, bool canShowPromoMarker, IDepositPropertiesEditable syncDeposit)
        {
            // AvailableCurrencies is built from the deposit's own ConditionsList, which is why
            // Deposit is assigned first; a null list gives an empty collection.
            Deposit = deposit;
            _parent = syncDeposit;
            _depositOpeningManager = depositOpeningManager;
            _canShowPromoMarker = canShowPromoMarker;

            var currencies = GetAvailableCurrencies();
            AvailableCurrencies = currencies != null ? new ObservableCollection<Currency>(currencies) : new ObservableCollection<Currency>();
            // Starts with the first offered currency, or null when none is offered; the
            // SelectedCurrency getter later reconciles this with the parent.
            _selectedCurrency = AvailableCurrencies.FirstOrDefault();
        }

        public async Task<bool> LoadFullInfo()
        {
            // When the manager reports no conditions, returns false without touching sums or
            // periods; otherwise both are rebuilt for the current currency.
            _conditionsList = await _depositOpeningManager.GetConditionsList(Deposit);
            if (_conditionsList.IsEmpty())
            {
                return false;
            }
            NotifyProperties();
            return true;
        }

        public void ViewingInfo()
        {
            NavigationService.NavigateToViewModel<DepositInfoViewModel>(Deposit);
        }

        private void GetStartSums()
        {
            // Takes the amount of each condition in the selected currency, truncated to int,
            // keeping duplicates and list order. Conditions without a period are left out, as in
            // ResetPeriods.
            StartSums = _conditionsList
                ?.Where(c => c.Currency == SelectedCurrency && c.Period!=null)
                .Select(condition => (int)condition.AmountOfDouble)
                .ToList() ?? new List<int>();
            // Defaults the start sum to the first listed amount, or 0 when the list is empty; for
            // example, amounts 1000.0 and 50000.0 give StartSum 1000.
            var startSum = StartSums?.FirstOrDefault();
            if (startSum != null) StartSum = startSum.Value;
        }

        private void ResetPeriods()
        {
            var periods = new List<Period>();

            var conditionItems = _conditionsList
                ?.Where(c => c.Currency == SelectedCurrency && c.Period!=null)
                .ToList();

            // Null only before conditions are loaded, in which case the current periods are kept.
            if (conditionItems == null)
            {
                return;
            }

            var singlePeriod = true;

            foreach (var conditionItem in conditionItems)
            {
                var fromPeriod = conditionItem.Period.FromPeriod;
                var toPeriod = conditionItem.Period.ToPeriod;

                // Each distinct bound is collected once, compared with Period's equality
                // operators.
                if (fromPeriod != null && periods.All(p => p != fromPeriod))
                {
                    periods.Add(fromPeriod);
                }

                if (toPeriod != null && periods.All(p => p != toPeriod))
                {
                    periods.Add(toPeriod);
                }

                // Stays true only while every condition lacks a From or a To bound; a single
                // condition with both makes the term a range, which turns on gap filling and the
                // picker.
                singlePeriod &= fromPeriod == null || toPeriod == null;
            }

            // GetFillPeriods measures the gaps between neighbours, so it needs ascending order.
            periods.Sort();

            if (!singlePeriod)
            {
                periods = GetFillPeriods(periods);
            }

            IsPeriodPickerEnabled = !singlePeriod;
            Periods = new ObservableCollection<Period>(periods);
            // Goes through the SelectedPeriod setter, so the parent receives the first period and
            // Rate is raised.
            SelectedPeriod = Periods.FirstOrDefault();
        }

        private List<Period> GetFillPeriods(List<Period> periods)
        {
            var result = new List<Period>(periods);

            for (var i = 0; i < result.Count - 1; i++)
            {
                var p1 = result[i];
                var p2 = result[i + 1];

                // When neighbours are more than a month's days apart, the month after p1 is
                // inserted right after it. The next pass compares that new entry with p2, so the
                // gap is filled month by month. For example, if TotalDays grows by DaysInMonth per
                // month, 3 and 6 months yield 3, 4, 5, 6.
                if (p2.TotalDays - p1.TotalDays > Period.DaysInMonth)
                {
                    result.Insert(i + 1, new Period(p1.Years, p1.Months + 1, 0));
                }
            }

            return result;
        }

        private void NotifyProperties()
        {
            // Sums first, then periods; both filter by the current SelectedCurrency.
            GetStartSums();
            ResetPeriods();
        }

        private IEnumerable<Currency> GetAvailableCurrencies()
        {
            if (Deposit.ConditionsList == null)
            {
                return null;
            }

            // Unlimited deposits may use any known currency; other deposits are limited to the
            // restricted set.
            var currentCurrenciesValues = Deposit.Unlimited
                ? CurrenciesDictionary.Values()
                : CurrenciesDictionary.RestrictedValues();
            // Only currencies allowed for this deposit kind are kept. Each currency appears once,
            // even when several conditions share it.
            return Deposit.ConditionsList
                .Where(condition => currentCurrenciesValues.Any(c => c == condition.Currency))
                .Select(condition => condition.Currency)
                .GroupBy(currency => currency.Code)
                .Select(group => group.First());
        }

        public void UpdateSelectedDeposit()
        {
            // Resets to the smallest amount offered in the selected currency, unlike GetStartSums,
            // which takes the first amount in list order; the sum stays unchanged when the
            // currency has no conditions.
            var conditionList = _conditionsList?
                .Where(c => c.Currency == SelectedCurrency)
                .OrderBy(с => с.AmountOfDouble).ToList();

            if (conditionList?.Count > 0)
            {
                StartSum = (long?) conditionList.FirstOrDefault()?.AmountOfDouble ?? 0L;
            }

            // The period resets only when periods exist, and it goes through the setter so the
            // parent follows.
            if (Periods.Count > 0)
                SelectedPeriod = Periods.FirstOrDefault();
        }
    }
}
