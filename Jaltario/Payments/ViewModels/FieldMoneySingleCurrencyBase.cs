/*
 * Adds a single currency to money fields and shows it as a symbol or ISO code suffix, empty when
 * unset. The currency comes from the server field data or is set later from a chosen resource.
 */
using Jaltario.Common.Models;
using Jaltario.Core.Logic;

namespace Jaltario.Payments.ViewModels
{
    public abstract class FieldMoneySingleCurrencyBase : FieldMoneyBase
    {
        #region Поля

        // ReSharper disable once InconsistentNaming
        Currency _currency;

        #endregion

        #region Свойства

        public override string CurrencyPostfix => _currency?.SymbolOrIsoCode ?? string.Empty;

        #endregion

        #region Функции объекта

        protected override void SetFieldData(Field field)
        {
            base.SetFieldData(field);
            _currency = field?.SingleTypeValue?.Currency;
        }

        public void SetCurrency(Currency currency)
        {
            _currency = currency;
            // Raising the CurrencyPostfix change lets bound views pick up the new suffix.
            NotifyOfPropertyChange(() => CurrencyPostfix);
        }

        public void SetResourceCurrency(ResourceValueItemViewModel selectedResource)
        {
            SetCurrency(selectedResource?.Currency);
        }

        #endregion
    }
}
