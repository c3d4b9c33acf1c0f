/*
 * Builds the field lists for closing a deposit or goal account: the input form from initial data,
 * the confirmation from the returned document, and the receipt lines from the check. In both form
 * stages, an amount below 0.01 means the account is empty, and the destination and money fields
 * are then hidden or left out. In the confirmation, the selected source and destination resources
 * supply the currencies used by the later money and rate fields.
 */
namespace Jaltario.Payments.Steps
{
    using Caliburn.Micro;

    using Core;
    using Core.Extensions;

    using ViewModels;
    using ViewModels.CustomFields;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Common.Models;
    using Common.Utils;
    using GateFuntions;

    public class AccountClosingStep : PayStep<AccountClosingParams>
    {
        /// <summary>
        /// Resolved from the IoC container when the step is constructed; used only for the orange
        /// and green colours of the recalculation field.
        /// </summary>
        private readonly IResourcesManager _resourcesManager;

        /// <summary>
        /// Selects the goal wording instead of the deposit wording in titles and in the notice.
        /// </summary>
        private bool IsTargetClosing => this.InnerParam.IsTargetClosing;

        public AccountClosingStep()
        {
            _resourcesManager = IoC.Get<IResourcesManager>();
        }

        protected override List<FieldViewModel> InitialDataToList(InitialData initData)
        {
            AccountClosingPaymentInitialData init = initData.AccountClosingPayment;
            if (init == null)
                return null;

            List<FieldViewModel> list = new List<FieldViewModel>();

            // The hidden amount field is seeded from the amount held in the shared params, and its
            // value is then read back, so the params hold whatever value the field ends up with.
            FieldString amountStr = AddFieldRequired(init.ChargeOffAmount, list, (FieldString field) =>
            {
                field.SetPreSelectedValue(BaseFieldsParams.PrepareAmountDouble.ToServerString());
                field.Visible = false;
            });
            BaseFieldsParams.PrepareAmountDouble = amountStr.Value.ParseServer();

            // Amounts below 0.01, for example 0.004 or 0, count as an empty account with nothing
            // to transfer.
            var emptyAccount = BaseFieldsParams.PrepareAmountDouble < 0.01;

            AddFieldRequired(init.ToResource, list, (FieldResource field) =>
            {
                field.Title = LocalizeStrings.Get("Остаток средств перевести на");
                field.Editable = !emptyAccount;
                field.Visible = !emptyAccount;
                // Removes the account being closed from the destination choices, so the balance
                // cannot be sent back into the same account.
                field.RemoveAvailableValueItem(BaseFieldsParams.PreSelectedFromResource);
            });

            // Document number, date, closing date, the rate fields and the amounts stay in the
            // list but are hidden from the user.
            AddFieldRequired(init.DocumentNumber, list, field => { field.Visible = false; });
            AddFieldRequired(init.DocumentDate, list, field => { field.Visible = false; });
            AddFieldRequired(init.FromResource, list, field =>
            {
                field.Title = LocalizeStrings.Get(IsTargetClosing ? "Закрываемая цель" : "Закрываемый вклад");
                field.SetPreSelectedValue(BaseFieldsParams.PreSelectedFromResource);
                field.Editable = false;
                field.Visible = false;
            });
            AddFieldRequired(init.ClosingDate, list, field => { field.Visible = false; });
            AddField(init.OperationCode, list, field => { field.Visible = false; });
            AddField(init.Course, list, field => { field.Visible = false; });
            AddField(init.StandartCourse, list, field => { field.Visible = false; });
            AddField(init.Gain, list, field => { field.Visible = false; });
            AddFieldRequired(init.DestinationAmount, list, field => { field.Visible = false; });

            // The notice says that closing recalculates accrued interest and that the exact amount
            // appears on the next step.
            var message = LocalizeStrings.Get($"Обратите внимание! Если вы закроете {(IsTargetClosing ? "цель" : "вклад")}, начисленные проценты будут пересчитаны." +
                "\n\nТочная сумма перевода с перерасчетом процентов будет отображена для подтверждения на следующем шаге.");
            list.Add(new FieldCustomString(CustomStringType.Message, message));

            list.Add(new FieldButton(FieldButtonType.InitialData));
            return list;
        }

        /// <summary>
        /// Chooses between the two confirmation layouts by the charge-off amount, and returns null
        /// when the response has no closing-document section.
        /// </summary>
        protected override List<FieldViewModel> DocumentToList(Document document)
        {
            AccountClosingPaymentDocument paymentDocument = document.AccountClosingPaymentDocument;

            if (paymentDocument == null)
                return null;

            // Parsed with the en-US culture, so "125.50" reads as 125.5 whatever the device
            // culture is; 125.5 takes the funded branch, while "0.00" takes the empty one.
            var amount = double.Parse(paymentDocument.ChargeOffAmount.SingleTypeValue.Value, new CultureInfo("en-US"));

            if (amount < 0.01)
                return AccountEmptyClose(paymentDocument);
            else
                return AccountWithMoneyClose(paymentDocument);
        }

        /// <summary>
        /// Confirmation for an account with no balance: it shows only the number, date, closed
        /// account and closing date, because no transfer, rate or amount applies.
        /// </summary>
        private List<FieldViewModel> AccountEmptyClose(AccountClosingPaymentDocument document)
        {
            List<FieldViewModel> list = new List<FieldViewModel>();

            AddFieldRequired(document.DocumentNumber, list);
            AddFieldRequired(document.DocumentDate, list);
            AddFieldRequired(document.FromResource, list, field =>
            {
                field.Title = LocalizeStrings.Get(IsTargetClosing ? "Закрываемая цель" : "Закрываемый вклад");
                field.Editable = false;
            });
            AddFieldRequired(document.ClosingDate, list);
            AddField(document.OperationCode, list, field =>
            {
                field.Visible = false;
            });

            return list;
        }

        /// <summary>
        /// The two resource callbacks fill the currency and product locals that the recalculation,
        /// amount and rate fields below read, so those two fields must come first. Without a usable
        /// selection, the currencies stay as new default Currency objects and the product stays
        /// null.
        /// </summary>
        private List<FieldViewModel> AccountWithMoneyClose(AccountClosingPaymentDocument document)
        {
            List<FieldViewModel> list = new List<FieldViewModel>();

            IProduct fromProduct = null;
            Currency fromCur = new Currency();
            Currency toCur = new Currency();

            AddFieldRequired(document.ToResource, list, (FieldResource field) =>
            {
                field.Title = LocalizeStrings.Get("Остаток средств перевести на");
                field.Editable = false;

                var selected = field.AvailableValues.FirstOrDefault(x => x.Selected);

                // A selected item is used only if it carries both a currency and a product.
                if (selected?.Currency != null && selected.Product != null)
                {
                    toCur = selected.Currency;
                }
            });

            AddFieldRequired(document.FromResource, list, (FieldResource field) =>
            {
                field.Title = LocalizeStrings.Get(IsTargetClosing ? "Закрываемая цель" : "Закрываемый вклад");
                field.Editable = false;
                
                var selected = field.AvailableValues.FirstOrDefault(x => x.Selected);

                if(selected?.Currency != null && selected.Product != null)
                {
                    fromCur = selected.Currency;
                    fromProduct = selected.Product;
                }
            });

            // The recalculation line needs the charge-off amount and a real source product whose
            // balance it can be compared with.
            if (document.ChargeOffAmount != null && fromProduct != null && !(fromProduct is EmptyProduct))
            {
                // Example: a charge-off of 1012.40 against a balance of 1000.00 gives +12.40,
                // shown in green; 990.00 against 1000.00 gives -10.00, shown in orange.
                var diff = document.ChargeOffAmount.SingleTypeValue.Value.ParseServer() - fromProduct.Balance.Amount;
                // Any non-zero difference passes this check, so only an exact match of amount and
                // balance hides the line.
                if (Math.Abs(diff) >= double.Epsilon)
                {
                    FieldColorMoney fieldMoney = new FieldColorMoney(null)
                    {
                        Title = LocalizeStrings.Get("Перерасчет начисленных процентов"),
                        Value = diff.ToString("0.00"),
                        Visible = true,
                        Editable = false,

                        DisabledForeground = diff < 0.0 ? _resourcesManager.SbOrangeColor : _resourcesManager.SbGreenColor
                    };
                    fieldMoney.SetCurrency(fromCur);

                    list.Add(fieldMoney);
                }
            }

            AddFieldRequired<FieldMoney>(document.ChargeOffAmount, list, field =>
            {
                field.Title = LocalizeStrings.Get($"Сумма при закрытии {(IsTargetClosing ? "цели" : "вклада")}");
                field.SetCurrency(fromCur);
                // Shown only when the source and destination currencies differ; otherwise only the
                // credited amount below is shown.
                field.Visible = !fromCur.Equals(toCur);
            });

            AddField<FieldCourse>(document.Course, list, field =>
            {
                field.SetCurrency(fromCur, toCur);
            });

            AddField<FieldCourse>(document.StandartCourse, list, field =>
            {
                field.SetCurrency(fromCur, toCur);
            });

            AddField<FieldMoney>(document.Gain, list, field =>
            {
                field.SetCurrency(toCur);
            });

            AddFieldRequired<FieldMoney>(document.DestinationAmount, list, field =>
            {
                field.Title = LocalizeStrings.Get("Сумма зачисления");
                field.SetCurrency(toCur);
            });

            AddFieldRequired(document.DocumentNumber, list);
            AddFieldRequired(document.DocumentDate, list);
            AddFieldRequired(document.ClosingDate, list);

            AddField(document.OperationCode, list, field => { field.Visible = false; });
            return list;
        }

        /// <summary>
        /// Adds the source, receiver and amount to the receipt; returns false without adding
        /// anything when the check has no closing section.
        /// </summary>
        public override bool BillToList(DocumentCheck documentCheck, List<FieldViewModel> list)
        {
            var checkCP = documentCheck.AccountClosingPaymentCheck;
            if (checkCP == null) return false;

            AddBillField(checkCP.FromResource, list);
            AddBillField(checkCP.Receiver, list);
            AddBillField(checkCP.Amount, list);

            return true;
        }
    }
}
