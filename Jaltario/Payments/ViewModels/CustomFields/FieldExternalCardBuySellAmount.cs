/*
 * Buy/sell container that works only with BuyAmount. Value and DisplayValue are copied into it,
 * validation checks it alone even without a selected resource, and the currency always comes from
 * the ISO code in BuyAmountCurrency.
 */
using System.Collections.Generic;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldExternalCardBuySellAmount : FieldBuySellAmount
    {
        protected override void SetDisplayValue(string value)
        {
            base.SetDisplayValue(value);
            BuyAmount.DisplayValue = value;
        }

        protected override void SetValue(string value)
        {
            base.SetValue(value);
            BuyAmount.Value = value;
        }

        /// <summary>
        /// Валидация полей
        /// </summary>
        /// <returns>Возвращает список сообщений статуса валидации полей</returns>
        protected override List<IStatusMessage> InternalValidate(bool ignorFlags)
        {
            // The title is copied first, and the base check for a selected resource is bypassed.
            BuyAmount.Title = Title;
            return BuyAmount.Validate(true);
        }

        public override void Prepare()
        {
            Editable = BuyAmount.Editable || SellAmount.Editable;

            // The starting value prefers BuyAmount, falls back to SellAmount and then to an empty
            // string. Unlike the base version, ExactAmount is not consulted.
            if (string.IsNullOrEmpty(BuyAmount.Value))
                Value = SellAmount.Value ?? string.Empty;
            else
                Value = BuyAmount.Value;
        }

        public override void SetResourse(ResourceValueItemViewModel resourceItem)
        {
            base.SetResourse(resourceItem);
            SetCurrency(CurrenciesDictionary.GetByIsoCode(BuyAmountCurrency?.Value));
        }
    }
}
