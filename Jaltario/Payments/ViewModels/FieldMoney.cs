/*
 * Builds a read-only commission amount field from a Money value, or returns null when there is no
 * amount and an empty one is not allowed.
 */
using Jaltario.Common.Services;
using Jaltario.Core.Logic;
using Jaltario.Core.Logic.Messages;
using Jaltario.Common.Utils;
using Jaltario.Common.Models;
using Jaltario.ApplicationMessages.Interfaces;
using Jaltario.Core.Extensions;
using Jaltario.Common;
using Caliburn.Micro;
using Jaltario.Common.Managers;
using Windows.UI.Xaml;
using Jaltario.Common.Configuration;

namespace Jaltario.Payments.ViewModels
{
    public sealed class FieldMoney : FieldMoneySingleCurrencyBase
    {
        public static FieldMoney Create(Money money, Currency currency = null, bool canBeEmpty = false, bool visibility = true)
        {
            var result = new FieldMoney
            {
                Visible = visibility,
                Editable = false,
                Title = LocalizeStrings.Get("Комиссия"),
                Name = "commission"
            };
            if (money != null)
            {
                result.Value = money.Amount.ToServerString();
                // The amount's own currency is used when it has a name; otherwise the fallback
                // currency is used, which may itself be null.
                result.SetCurrency(string.IsNullOrEmpty(money.Currency?.Name) ? currency : money.Currency);
            }
            else if (canBeEmpty)
            {
                // With no amount but canBeEmpty set, the field shows zero in the fallback
                // currency.
                result.Value = "0.00";
                result.SetCurrency(currency);
            }
            else
            {
                return null;
            }

            return result;
        }
    }
}
