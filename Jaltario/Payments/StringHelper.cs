/*
 * Turns payment data into display text. DocumentStatus maps a PaymentState to a localized status
 * phrase, and GetFormatedRecipient builds the recipient line of a history operation from its To
 * and From text according to the form type. The four regexes are static and shared by every call.
 */
using System.Text.RegularExpressions;
using Jaltario.Models.BaseEntity;
using Jaltario.Common.Utils;
using Jaltario.Models.Common.Payments.Base;
using Jaltario.Core.Extensions;

namespace Jaltario.Payments
{
    public static class StringHelper
    {
        /// <summary>
        /// Возвращает описание статуса платежа.
        /// </summary>
        /// <param name="state">Состояние.</param>
        public static string DocumentStatus(this PaymentState state)
        {
            // Several states share one phrase, and any value not listed falls through to the
            // default "not executed" text, the same as the error states.
            switch (state)
            {
                case PaymentState.INITIAL:
                    return LocalizeStrings.Get("Документ создан, но еще не сохранен");

                case PaymentState.DRAFT:
                    return LocalizeStrings.Get("Частично заполненный");

                case PaymentState.DELAYED_DISPATCH:
                case PaymentState.SAVED:
                case PaymentState.DISPATCHED:
                case PaymentState.PARTLY_EXECUTED:
                case PaymentState.OFFLINE_DELAYED:
                case PaymentState.BILLING_CONFIRM_TIMEOUT:
                case PaymentState.BILLING_GATE_CONFIRM_TIMEOUT:
                case PaymentState.ABS_RECALL_TIMEOUT:
                case PaymentState.ABS_GATE_RECALL_TIMEOUT:
                case PaymentState.OFFLINE_SAVED:
                    return LocalizeStrings.Get("Выполняется");

                case PaymentState.EXECUTED:
                case PaymentState.SUCCESSED:
                case PaymentState.FINANCIAL:
                case PaymentState.AUTHORIZATION:
                    return LocalizeStrings.Get("Успешно выполнен");

                case PaymentState.WAIT_CONFIRM:
                    return LocalizeStrings.Get("Требуется подтверждение в контактном центре");

                case PaymentState.UNKNOW:
                    return LocalizeStrings.Get("Операция находится в обработке");

                case PaymentState.SAVED_TEMPLATE:
                    return LocalizeStrings.Get("Сохраненный, но не подтвержденный шаблон");

                case PaymentState.TEMPLATE:
                    return LocalizeStrings.Get("Подтвержденный шаблон");
                
                case PaymentState.WAIT_CONFIRM_TEMPLATE:
                    return LocalizeStrings.Get("Шаблон, ожидающий дополнительного подтверждения");

                case PaymentState.DELETED:
                    return LocalizeStrings.Get("Документ удален");

                case PaymentState.STATEMENT_READY:
                    return LocalizeStrings.Get("Заявка на получение выписки из ПФР готова к немедленному получению");

                case PaymentState.ADOPTED:
                    return LocalizeStrings.Get("На проверке");

                case PaymentState.DRAFTTEMPLATE:
                    return LocalizeStrings.Get("Не полностью заполненный шаблон");
                    
                case PaymentState.ERROR:
                case PaymentState.RECALLED:
                case PaymentState.REFUSED:
                case PaymentState.DocumentIsCanceled:
                case PaymentState.none:
                case PaymentState.DocumentIsProcessing:
                default:
                    return LocalizeStrings.Get("Не выполнен");
            }
        }

        /// <summary>
        /// Matches two or three Cyrillic words separated by single spaces, the last one ending in a
        /// period, as in a surname, given name and initial. Only the first match in the text is
        /// used.
        /// </summary>
        private static readonly Regex NameRegex = new Regex(@"([а-яА-Я)]+ )([а-яА-Я)]+ )?([а-яА-Я)]+\.)");
        /// <summary>
        /// Matches any 20 consecutive digits, even inside a longer run: a 25-digit run loses its
        /// first 20 digits and keeps 5.
        /// </summary>
        private static readonly Regex AccountNumberRegex = new Regex(@"\d{20}");
        /// <summary>
        /// Deletes entity-like text such as &amp;amp; without decoding it. "A &amp;amp; B" becomes
        /// "A  B" with two spaces, because whitespace was collapsed before this step.
        /// </summary>
        private static readonly Regex SpecialLettersRegex = new Regex(@"&.{2,6};");
        /// <summary>
        /// Matches a masked card number in the fixed 4, 2+2, 4, 4 layout, with asterisks in place
        /// of the middle digits.
        /// </summary>
        private static readonly Regex CardNumberRegex = new Regex(@"\d\d\d\d \d\d\*\* \*\*\*\* \d\d\d\d");

        public static string GetFormatedRecipient(this HistoryOperation operation)
        {
            // A null To becomes empty so the regex calls get a string, while From can stay null.
            var to = operation.To?.TrimMiddle()?.Trim() ?? string.Empty;
            var from = operation.From?.TrimMiddle()?.Trim();
            to = SpecialLettersRegex.Replace(to, "");

            if (operation.Form.Value == PaymentFormType.RurPayment)
            {
                //для рублевых переводов показываем только имя и фамилию отправителя 
                var match = NameRegex.Match(to);
				// If no name is found, the whole To text is shown, with account and card numbers
				// left in it.
				return match.Success 
                    ? Helpers.FioNormalize(match.Value) 
                    : to;
            }
            // A null From formats as empty, which gives " →\nX", and the Trim in CleanUpRecipient
            // then leaves "→\nX".
            if (operation.Form.Value == PaymentFormType.InternalPayment ||
                operation.Form.Value == PaymentFormType.ExtCardOwnTransfer)
            {
                //для внутренних переводов и переводов карта-вклад в "Где" показывем источник перевода "Где откуда"
                return CleanUpRecipient(string.Format("{0} →\n{1}", from, to));
            }
            if (operation.Form.Value == PaymentFormType.InternalPaymentBack)
            {
                // Skips CleanUpRecipient, so numbers stay in the text; an empty From drops the
                // arrow line.
                return string.IsNullOrEmpty(from) 
                    ? to 
                    : string.Format("{0} →\n{1}", from, to);
            }
            var recipient = CleanUpRecipient(to);
            // If cleanup leaves nothing, for example when To held only an account number, the
            // description is shown instead.
            return !string.IsNullOrEmpty(recipient) 
                ? recipient 
                : operation.DescriptionString;
        }

        private static string CleanUpRecipient(string recipient)
        {
            // Removes account numbers first and card numbers second, trimming after each step so
            // text removed at either end leaves no spaces behind.
            var cleanUpRecipient = AccountNumberRegex.Replace(recipient, string.Empty).Trim();
            return CardNumberRegex.Replace(cleanUpRecipient, string.Empty).Trim();
        }
    }
}
