/*
 * Builds, once in the constructor, the rows that describe a credit card's debt from
 * CardDetail.CreditType and its DebtInfo, plus three suggested top-up amounts. The rows are plain
 * models and are never rebuilt, while Balance, Limit, MinPayment and MinPaymentDate read straight
 * from Detail each time. The row colors come from the resources manager passed in.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.ViewModels.Products
{
    /// <summary>
    /// Задолженность по кредитной карте: шапка, строки вкладки "Задолженность" и подсказки суммы
    /// для пополнения карты
    /// </summary>
    public class DebtDetailViewModel : PropertyChangedBase
    {
        private readonly IResourcesManager _resourcesManager;

        public DebtDetailViewModel(CardDetail detail, IResourcesManager resourcesManager)
        {
            _resourcesManager = resourcesManager;
            Detail = detail;

            // Any link of detail, CreditType and DebtInfoResult may be null. The null-conditional
            // chain then yields null, and BuildItems and CreateItem handle that.
            var creditType = detail?.CreditType;
            var debtInfo = creditType?.DebtInfoResult?.DebtInfo;

            Items = BuildItems(creditType, debtInfo);
            // All three suggestions are always present, even without amounts. CreateItem marks a
            // row with a null value as disabled, whereas AddItem leaves such a row out.
            PaymentAutocompletionItems = new List<DebtDetailItemModel>
            {
                CreateItem(LocalizeStrings.Get("Минимальный платеж"), creditType?.MinPayment),
                CreateItem(LocalizeStrings.Get("Для льготного периода"), debtInfo?.TotalOnReport),
                CreateItem(LocalizeStrings.Get("Полная задолженность"), debtInfo?.DebtOnToday)
            };
        }

        /// <summary>
        /// Детальная информация по карте
        /// </summary>
        public CardDetail Detail { get; private set; }

        public Money Balance
        {
            get { return Detail?.Balance; }
        }

        public Money Limit
        {
            get { return Detail?.CreditType?.Limit; }
        }

        public Money MinPayment
        {
            get { return Detail?.CreditType?.MinPayment; }
        }

        public DateTimeHolder MinPaymentDate
        {
            get { return Detail?.CreditType?.MinPaymentDate; }
        }

        /// <summary>
        /// Строки вкладки "Задолженность"
        /// </summary>
        public List<DebtDetailItemModel> Items { get; private set; }

        /// <summary>
        /// Варианты суммы пополнения; строка без суммы показывается недоступной
        /// </summary>
        public List<DebtDetailItemModel> PaymentAutocompletionItems { get; private set; }

        /// <summary>
        /// Rows come in this order: limit, the debt rows when DebtInfo exists, minimum payment,
        /// then separator, help and pay button. Without CreditType the list is empty, with no pay
        /// button either. For example, a limit and a minimum payment but no DebtInfo give five
        /// rows: limit, minimum payment, separator, help, pay button.
        /// </summary>
        private List<DebtDetailItemModel> BuildItems(CreditType creditType, CreditCardDebtInfo debtInfo)
        {
            var items = new List<DebtDetailItemModel>();
            if (creditType == null)
                return items;

            AddItem(items, LocalizeStrings.Get("Кредитный лимит"), creditType.Limit);
            if (debtInfo != null)
            {
                AddItem(items, LocalizeStrings.Get("Задолженность на сегодня"), debtInfo.DebtOnToday);
                AddItem(items, LocalizeStrings.Get("Задолженность по отчету"), debtInfo.TotalOnReport);
                var overdue = AddItem(items, LocalizeStrings.Get("Просроченная задолженность"), debtInfo.OvdAmount);
                // Only a present overdue row turns red; every other row keeps the default brush
                // from CreateItem.
                if (overdue != null)
                    overdue.Brush = _resourcesManager.SbRedColor;
                AddItem(items, LocalizeStrings.Get("Заблокированные средства"), debtInfo.BlockedFunding);
            }

            var minPayment = AddItem(items, LocalizeStrings.Get("Минимальный платеж"), creditType.MinPayment);
            // The date holder is checked for null and HasValue before Value is read. FullTitle
            // becomes the title, the localized word before the date and the day and month name
            // from the format dd MMMM; otherwise FullTitle is left unset.
            if (minPayment != null && creditType.MinPaymentDate != null && creditType.MinPaymentDate.HasValue)
                minPayment.FullTitle = minPayment.Title + " " + LocalizeStrings.Get("до ") + creditType.MinPaymentDate.Value.ToString("dd MMMM");

            items.Add(new DebtDetailItemModel { Type = DebtDetailsItemType.Separator });
            items.Add(new DebtDetailItemModel { Type = DebtDetailsItemType.Help, Title = LocalizeStrings.Get("Как погасить задолженность") });
            items.Add(new DebtDetailItemModel { Type = DebtDetailsItemType.PayButton, Title = LocalizeStrings.Get("Пополнить") });
            return items;
        }

        /// <summary>
        /// Returns the added row so the caller can style it. A null value adds nothing and returns
        /// null.
        /// </summary>
        private DebtDetailItemModel AddItem(List<DebtDetailItemModel> items, string title, Money value)
        {
            if (value == null)
                return null;

            var item = CreateItem(title, value);
            items.Add(item);
            return item;
        }

        /// <summary>
        /// IsEnabled is false only when value is null. Every row starts with the same black brush,
        /// which callers may overwrite.
        /// </summary>
        private DebtDetailItemModel CreateItem(string title, Money value)
        {
            return new DebtDetailItemModel
            {
                Type = DebtDetailsItemType.Base,
                Title = title,
                Value = value,
                IsEnabled = value != null,
                Brush = _resourcesManager.SbBlackColor3
            };
        }
    }
}
