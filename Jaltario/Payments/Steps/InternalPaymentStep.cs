/*
 * Builds the field lists for an internal payment between two resources: the initial form, a
 * finished document and a receipt check. In the initial form the from and to resource fields point
 * at each other, and defaults are given only to sides that were not preset. Both fields then go to
 * one FieldInternalPayment together with the hidden buy, sell and exact amount fields, the
 * resources manager and any amount autocompletion items. In the document view, course, gain and
 * amount fields are attached to the resource fields through ResourceChangedListener.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Payments.Steps.InnerParams;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
    public class InternalPaymentStep : PayStep<InternalPaymentParams>
    {
        /// <summary>
        /// Resolved from the Caliburn.Micro IoC container at construction and used only by the
        /// FieldInternalPayment created in InitialDataToList.
        /// </summary>
        readonly IResourcesManager _resourcesManager;

        public InternalPaymentStep()
        {
            _resourcesManager = Caliburn.Micro.IoC.Get<IResourcesManager>();
        }

        protected override List<Payments.ViewModels.FieldViewModel> InitialDataToList(InitialData initData)
        {
            var int_payment = initData.InternalPayment;
            if (int_payment == null)
                return null;
            var list = new List<Payments.ViewModels.FieldViewModel>();

            var from = AddFieldRequired(int_payment.FromResource, list, (FieldResource field) =>
            {
                field.Title = LocalizeStrings.Get("Счет списания");
                field.ValidateMessage = LocalizeStrings.Get("Необходимо указать карту/счет, с которой будет произведено списание средств");

                field.SetPreSelectedValue(BaseFieldsParams.PreSelectedFromResource);
            });
            var to = AddFieldRequired(int_payment.ToResource, list, (FieldResource field) =>
            {
                field.Title = LocalizeStrings.Get("Счет зачисления");
                field.ValidateMessage = LocalizeStrings.Get("Необходимо указать карту/счет, на которую будет произведен перевод средств");

                field.SetPreSelectedValue(BaseFieldsParams.PreSelectedToResource);
                // The to side stays editable only while there are no amount autocompletion items;
                // a null list counts as empty.
                field.Editable = (InnerParam.AmountAutocompletionItems?.Count ?? 0) == 0;
            });

            // Linked only after both fields exist, and before any defaults are set below.
            from.ConnectedResource = to;
            to.ConnectedResource = from;

            var valueFrom = from.Value;
            var valueTo = to.Value;

            // Задаём дефолтные значения, если они не были предустановлены
            if (String.IsNullOrEmpty(valueFrom))
            {
                // When both sides are empty, the to side gets its default before the from side.
                // When one side was preset, the other side's default is set first and the captured
                // preset is then written back, so the preset value is what that field holds at the
                // end.
                if (String.IsNullOrEmpty(valueTo))
                {
                    to.SetDefaultValue();
                    from.SetDefaultValue();
                }
                else
                {
                    from.SetDefaultValue();
                    to.Value = valueTo;
                }
            }
            else if (String.IsNullOrEmpty(valueTo))
            {
                to.SetDefaultValue();
                from.Value = valueFrom;
            }

            // The amount fields below are hidden, and their callbacks hand each one to this
            // composite, which is the only visible amount field in the list.
            var internalPayment = new FieldInternalPayment(_resourcesManager);

            AddFieldRequired(int_payment.BuyAmount, list, (FieldMoney field) =>
            {
                field.ValidateMessage = LocalizeStrings.Get("Необходимо указать сумму для перевода, например: 1500,25");
                internalPayment.BuyAmount = field;
                field.Visible = false;
            });

            AddFieldRequired(int_payment.SellAmount, list, (FieldMoney field) =>
            {
                field.ValidateMessage = LocalizeStrings.Get("Необходимо указать сумму для перевода, например: 1500,25");
                internalPayment.SellAmount = field;
                field.Visible = false;
            });

            AddFieldRequired(int_payment.ExactAmount, list, (field) =>
            {
                internalPayment.ExactAmount = field;
                field.Visible = false;
            });

            // Resources and autocompletion items are set before UpdateSumValue so the sum is
            // computed with every input in place.
            internalPayment.SetFromResourceField(from);
            internalPayment.SetToResourceField(to);
            internalPayment.AmountAutocompletionItems = InnerParam.AmountAutocompletionItems;
            internalPayment.UpdateSumValue();
            list.Add(internalPayment);

            list.Add(new FieldButton(FieldButtonType.InitialData));
            return list;
        }

        /// <summary>
        /// Returns null without an internal-payment document. Resource fields here get titles only,
        /// with no defaults or links.
        /// </summary>
        protected override List<Payments.ViewModels.FieldViewModel> DocumentToList(Document document)
        {
            var int_payment = document.InternalPaymentDocument;
            if (int_payment == null)
                return null;
            var list = new List<Payments.ViewModels.FieldViewModel>();

            var from = AddFieldRequired(int_payment.FromResource, list, (FieldResource field) => field.Title = LocalizeStrings.Get("Счет списания"));
            var to = AddFieldRequired(int_payment.ToResource, list, (FieldResource field) => field.Title = LocalizeStrings.Get("Счет зачисления"));

            // Each callback below assigns the same ResourceChangedListener properties on from and
            // to, so the order of these AddField calls decides which handler is assigned last.
            var course = AddField(int_payment.Course, list, (FieldCourse field) =>
            {
                from.ResourceChangedListener = field.SetFromResourceCurrency;
                to.ResourceChangedListener = field.SetToResourceCurrency;
            });
            var standCourse = AddField(int_payment.StandartCourse, list, (FieldCourse field) =>
            {
                from.ResourceChangedListener = field.SetFromResourceCurrency;
                to.ResourceChangedListener = field.SetToResourceCurrency;
            });

            AddField(int_payment.Gain, list, (FieldMoney field) => to.ResourceChangedListener = field.SetResourceCurrency);
            var buyAmount = AddField(int_payment.BuyAmount, list, (FieldMoney field) => to.ResourceChangedListener = field.SetResourceCurrency);
            var sellAmount = AddField(int_payment.SellAmount, list, (FieldMoney field) => from.ResourceChangedListener = field.SetResourceCurrency);

            // The null-conditional calls allow the course fields to be null; when present, each
            // gets the buy and sell amount fields.
            course?.SetAmounts(buyAmount, sellAmount);
            standCourse?.SetAmounts(buyAmount, sellAmount);

            // The commission is wrapped with FieldMoney.Create before being added, unlike the
            // other fields, which come straight from the document.
            AddField(Payments.ViewModels.FieldMoney.Create(int_payment.Commission, null, false, true), list);

            return list;
        }

        /// <summary>
        /// Returns false and adds nothing when the check has no internal-payment part. Otherwise it
        /// appends from resource, receiver, amount, commission and auth code without value
        /// formatting, then returns true.
        /// </summary>
        public override bool BillToList(DocumentCheck documentCheck, List<FieldViewModel> list)
        {
            var int_payment = documentCheck.InternalPaymentCheck;
            if (int_payment == null)
                return false;

            AddBillField(int_payment.FromResource, list);
            AddBillField(int_payment.Receiver, list);
            AddBillField(int_payment.Amount, list);
            AddBillField(int_payment.Comission, list);
            AddBillField(int_payment.AuthCode, list);

            return true;
        }
    }
}
