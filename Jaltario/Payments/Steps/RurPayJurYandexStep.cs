/*
 * Builds the field list for the Yandex wallet variant of the legal-entity ruble payment form on
 * top of RurPayJurStep. The identifier always becomes a phone-or-wallet switcher, and the item
 * whose title matches the localized sum becomes a ruble money field. A fixed limit message is
 * appended after the fields, and other items go to the base handling.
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
    /// Создает шаги для перевода по форме "ETSM_RurPayJur_Yandex" для системы Яндекс.Деньги.
    /// </summary>
    public class RurPayJurYandexStep : RurPayJurStep
    {
        /// <summary>
        /// There is one message field per step instance, and every AddFieldsAfter call reuses it.
        /// </summary>
        private readonly FieldCustomString _limitMessageField = new FieldCustomString(LocalizeStrings.Get("Cумма платежа не должна превышать 5 000 рублей"));

        /// <summary>
        /// Добавляет поле телефона и номера кошелька.
        /// </summary>
        protected override void AddFieldIdentifier(List<FieldViewModel> list, Field item, RurPayJurParams param)
        {
            // Only the clearing is guarded; the item is passed to AddField even when it is null.
            if (item != null)
            {
                item.Description = string.Empty;
                item.Hint = string.Empty;
            }
            AddField<FieldPhoneAndAccount>(item, list, field =>
            {
                field.PhoneButtonTitle = LocalizeStrings.Get("ПО НОМЕРУ ТЕЛЕФОНА");
                field.Phone.Title = LocalizeStrings.Get("Номер телефона");

                field.AccountButtonTitle = LocalizeStrings.Get("ПО НОМЕРУ КОШЕЛЬКА");
                field.Account.Title = LocalizeStrings.Get("Номер кошелька");
                field.Visible = true;
                field.Editable = true;
                // Unlike the Beeline step, the tab comes from the incoming params: the account tab
                // is kept only when requested and the value is empty or 10 characters long.
                field.SelectedTab = param.SelectedTab == SelectedTab.Account && (string.IsNullOrEmpty(field.Value) || field.Value.Length == 10) ? SelectedTab.Account : SelectedTab.Phone;
            });
        }

        /// <summary>
        /// Добавляет сумму в рублях, для других полей дополнительная подготовка - до вызова метода
        /// </summary>
        protected override void AddFieldOther(List<FieldViewModel> list, Field item, PayParameters param)
        {
            // The sum is recognised by its localized title, not by IsSum.
            if (item.Title == LocalizeStrings.Get("Сумма"))
            {
                AddField<FieldMoney>(item, list, field =>
                {
                    field.Description = LocalizeStrings.Get("Введите сумму платежа");
                    field.SetCurrency(CurrenciesDictionary.RUB);
                });
            }
            else
            {
                base.AddFieldOther(list, item, param);
            }
        }

        /// <summary>
        /// Ignores both arguments and appends only the limit message.
        /// </summary>
        protected override void AddFieldsAfter(List<FieldViewModel> list, RurPayJurSbInitialData initialData, RurPayJurParams rurPayJur)
        {
            list.Add(_limitMessageField);
        }

        /// <summary>
        /// Определяет идентификатор формы Яндекс СПБ.
        /// </summary>
        protected override PaymentFormType SubType
        {
            // Reports the Spb variant of the Yandex form type as the form identifier.
            get { return PaymentFormType.ETSM_RurPayJur_YandexSpb; }
        }
    }
}
