/*
 * Buy/sell amount container that routes the amount into either BuyAmount or SellAmount after every
 * change to Value, the display value or the selected resource, and sets ExactAmount and the
 * currency to match.
 */
using Jaltario.Common.Managers;
using Jaltario.Common.Models;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    /// <summary>
    /// Контейнер для полей BuyAmount и SellAmount
    /// </summary>
    public class FieldAccountBuySellAmount : FieldBuySellAmount
    {
        protected override void SetDisplayValue(string value)
        {
            base.SetDisplayValue(value);
            SetInternalFieldsValues();
        }

        protected override void SetValue(string value)
        {
            base.SetValue(value);
            SetInternalFieldsValues();
        }

        public override void SetResourse(ResourceValueItemViewModel resourceItem)
        {
            base.SetResourse(resourceItem);
            SetInternalFieldsValues();
        }

        private void SetInternalFieldsValues()
        {
            // Until a resource is chosen, the internal fields are left as they are.
            if (SelectedResourse == null) return;

            // For card products the entered amount is the destination amount, and the currency
            // comes from the ISO code in BuyAmountCurrency. Other products charge the amount off
            // in the resource's own currency. The unused side is set to an empty string.
            if (SelectedResourse.Product is Card)
            {
                BuyAmount.Value = Value;
                SellAmount.Value = "";
                ExactAmount.Value = ExactAmountType.DestinationFieldExact.ToString();
                SetCurrency(CurrenciesDictionary.GetByIsoCode(BuyAmountCurrency?.Value));
            }
            else
            {
                BuyAmount.Value = "";
                SellAmount.Value = Value;
                ExactAmount.Value = ExactAmountType.ChargeOffFieldExact.ToString();
                SetCurrency(SelectedResourse?.Currency);
            }
        }
    }
}
