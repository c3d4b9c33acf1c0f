/*
 * Builds the field list for the Beeline variant of the legal-entity ruble payment form on top of
 * RurPayJurStep. It changes only the identifier, which becomes a phone-or-account switcher or a
 * plain phone field, and the sum, which becomes a ruble money field.
 */
using System.Collections.Generic;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Создает шаги для перевода по форме "ETSM_RurPayJur_Beeline".
    /// </summary>
    public class RurPayJurBeelineStep : RurPayJurStep
    {
        /// <summary>
        /// Добавляет поле телефона и счета либо поле телефона.
        /// </summary>
        protected override void AddFieldIdentifier(List<FieldViewModel> list, Field item, RurPayJurParams param)
        {
            // An identifier value without an asterisk gets the switchable phone-and-account field;
            // a value containing an asterisk gets only a phone field.
            if (!FieldViewModel.Create(item).Value.Contains("*"))
            {
                // The source item is made visible and editable, with its description and hint
                // cleared, before the field is built from it.
                item.Visible = true;
                item.Editable = true;
                item.Description = string.Empty;
                item.Hint = string.Empty;

                AddField<FieldPhoneAndAccount>(item, list, field =>
                {
                    field.PhoneButtonTitle = LocalizeStrings.Get("ПО НОМЕРУ ТЕЛЕФОНА");
                    field.Phone.Title = LocalizeStrings.Get("Номер телефона");

                    field.AccountButtonTitle = LocalizeStrings.Get("ПО НОМЕРУ СЧЕТА");
                    field.Account.Title = LocalizeStrings.Get("Номер счета");
                    // The account tab stays selected only if it is already selected and the value
                    // is empty or exactly 10 characters long; an 11-character value switches to
                    // the phone tab.
                    field.SelectedTab = (string.IsNullOrEmpty(field.Value) || field.Value.Length == 10) && field.SelectedTab == SelectedTab.Account ? SelectedTab.Account : SelectedTab.Phone;
                });
            } 
            else
            {
                AddField<FieldPhone>(item, list, null);
            }
        }

        /// <summary>
        /// Добавляет сумму в рублях, для других полей дополнительная подготовка - до вызова метода
        /// </summary>
        protected override void AddFieldOther(List<FieldViewModel> list, Field item, PayParameters param)
        {
            // Returns early so sum items never reach the base handling.
            if (item.IsSum)
            {
                AddField<FieldMoney>(item, list, field => field.SetCurrency(CurrenciesDictionary.RUB));
                return;
            }
            base.AddFieldOther(list, item, param);
        }

        /// <summary>
        /// Определяет идентификатор формы.
        /// </summary>
        protected override PaymentFormType SubType
        {
            get { return PaymentFormType.ETSM_RurPayJur_Beeline; }
        }
    }
}
