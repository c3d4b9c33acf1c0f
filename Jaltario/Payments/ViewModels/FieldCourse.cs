using Jaltario.Common.Models;

namespace Jaltario.Payments.ViewModels
{
    /// <summary>
    /// Exchange rate field. The rate is labelled from the source currency to the destination
    /// currency, e.g. "₽/$"; each side follows the account chosen for it. When the amounts of the
    /// exchange are linked and more units are credited than charged off (selling $ for ₽), the
    /// label turns round, so the rate always reads as the larger unit count per one unit.
    /// </summary>
    public class FieldCourse : FieldMoneyBase
    {
        private Currency _fromCurrency;
        private Currency _toCurrency;
        private FieldMoney _buyAmount;
        private FieldMoney _sellAmount;

        public override string CurrencyPostfix
        {
            get
            {
                var from = _fromCurrency?.SymbolOrIsoCode;
                var to = _toCurrency?.SymbolOrIsoCode;
                if (string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to))
                    return from ?? to ?? string.Empty;
                if (_buyAmount != null && _sellAmount != null && _buyAmount.CompareTo(_sellAmount) > 0)
                    return $"{to}/{from}";
                return $"{from}/{to}";
            }
        }

        public void SetCurrency(Currency fromCurrency, Currency toCurrency)
        {
            _fromCurrency = fromCurrency;
            _toCurrency = toCurrency;
            NotifyOfPropertyChange(() => CurrencyPostfix);
        }

        public void SetAmounts(FieldMoney buyAmount, FieldMoney sellAmount)
        {
            _buyAmount = buyAmount;
            _sellAmount = sellAmount;
            NotifyOfPropertyChange(() => CurrencyPostfix);
        }

        public void SetToCurrency(Currency toCurrency)
        {
            SetCurrency(_fromCurrency, toCurrency);
        }

        public void SetFromResourceCurrency(ResourceValueItemViewModel selectedResource)
        {
            SetCurrency(selectedResource?.Currency, _toCurrency);
        }

        public void SetToResourceCurrency(ResourceValueItemViewModel selectedResource)
        {
            SetCurrency(_fromCurrency, selectedResource?.Currency);
        }
    }
}
