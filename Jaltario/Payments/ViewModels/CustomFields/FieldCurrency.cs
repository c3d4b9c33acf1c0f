/*
 * Currency picker. Each server value item becomes a view model that resolves its Currency from the
 * item's ISO code, and SelectedCurrency exposes the chosen item's currency.
 */
using Jaltario.Common.Managers;
using Jaltario.Common.Models;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class CurrencyValueItemViewModel : ValueItemViewModel
    {
        public CurrencyValueItemViewModel(ValueItem item) : base(item)
        {
            // If the lookup yields null, FullName and Code return null instead of throwing.
            Currency = CurrenciesDictionary.GetByIsoCode(item.Value);
        }

        public string FullName => Currency?.FullName;

        public string Code => Currency?.Code;

        public Currency Currency { get; }
    }

    public class FieldCurrency : FieldMultiValue<CurrencyValueItemViewModel>
    {
        /// <summary>
        /// Null when no item is selected.
        /// </summary>
        public Currency SelectedCurrency => SelectedItem?.Currency;

        protected override void SetConvertedAvailableValues(ValueItem[] values)
        {
            // Replaces AvailableValues; items are kept in server order.
            AvailableValues.Clear();
            foreach (var item in values)
            {
                var itemViewModel = new CurrencyValueItemViewModel(item);
                AvailableValues.Add(itemViewModel);
            }
        }
    }
}
