/*
 * Builds the view-model field lists for an IMA payment step from three server shapes: the initial
 * form data, a finished document (plain or repeated) and a receipt check. The payment direction,
 * held in InnerParam.AmountType, drives most choices. It decides which resource field is locked or
 * has RemoveIma called on it, and which side's selected product supplies InnerParam.Metall. It
 * also decides whether the buy or the sell amount is shown as a mass in IMA currency or in RUB. In
 * the initial form the hidden exact, buy and sell amount fields are wrapped in one FieldImaMass,
 * which also gets the rate manager; InternalInit fetches rates before the base initialisation
 * continues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Jaltario.Payments.Steps.InnerParams;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
    public class ImaPaymentStep : PayStep<ImaPaymentParams>
    {
        /// <summary>
        /// Resolved from the Caliburn.Micro IoC container at construction and shared by
        /// InternalInit, which loads rates, and the FieldImaMass built in InitialDataToList.
        /// </summary>
        readonly Common.Managers.IRateManager _rateManager;

        public ImaPaymentStep()
        {
            _rateManager = Caliburn.Micro.IoC.Get<Common.Managers.IRateManager>();
        }

        /// <summary>
        /// Rates are awaited first, so base.InternalInit runs only after they are loaded; an
        /// exception from GetRatesAsync propagates and the base init is not reached.
        /// </summary>
        protected override async Task<PaymentResponse> InternalInit()
        {
            await _rateManager.GetRatesAsync();
            return await base.InternalInit();
        }

        /// <summary>
        /// Returns null when the initial data has no IMA section. The list keeps the call order
        /// below: number, date, exact amount, from and to resources, buy and sell amounts, the mass
        /// field, operation code and the initial-data button.
        /// </summary>
        protected override List<Payments.ViewModels.FieldViewModel> InitialDataToList(InitialData initData)
        {
            var ima = initData.IMAPayment;
            if (ima == null)
                return null;
            var list = new List<Payments.ViewModels.FieldViewModel>();

            AddFieldRequired(ima.DocumentNumber, list, (field) => field.Visible = false);
            AddFieldRequired(ima.DocumentDate, list, (field) => field.Visible = false);
            // Keeps the exact-amount field and InnerParam.AmountType in step both ways: a
            // non-blank value is parsed into AmountType, while a blank one is filled from the
            // AmountType already held, or set to null if there is none. It comes before the
            // resource fields, whose callbacks read AmountType.
            var exactField = AddFieldRequired(ima.ExactAmount, list, (field) =>
            {
                field.Visible = false;
                if (!String.IsNullOrWhiteSpace(field.Value))
                    InnerParam.AmountType = ExactAmountType.Parse(field.Value);
                else
                    field.Value = InnerParam.AmountType?.ToString();
            });
            var fromResource = AddFieldRequired(ima.FromResource, list, (FieldResource field) =>
            {
                field.Title = LocalizeStrings.Get("Счет списания");

                // The from side is fixed to the preselected resource when resources were prepared
                // or the exact amount is on the charge-off side. For any other non-null direction
                // RemoveIma is called on the field. With a null direction the field is left as
                // received.
                if (InnerParam.PreparedResources || InnerParam.AmountType == ExactAmountType.ChargeOffFieldExact)
                {
                    field.Editable = false;
                    field.SetPreSelectedValue(BaseFieldsParams.PreSelectedFromResource);
                }
                else if (InnerParam.AmountType != null)
                {
                    field.RemoveIma();
                }
            });
            var toResource = AddFieldRequired(ima.ToResource, list, (FieldResource field) =>
            {
                field.Title = LocalizeStrings.Get("Счет зачисления");

                // Same rule as the from side, keyed on DestinationFieldExact and the preselected
                // to resource.
                if (InnerParam.PreparedResources || InnerParam.AmountType == ExactAmountType.DestinationFieldExact)
                {
                    field.Editable = false;
                    field.SetPreSelectedValue(BaseFieldsParams.PreSelectedToResource);
                }
                else if (InnerParam.AmountType != null)
                {
                    field.RemoveIma();
                }
            });
            // Both amounts stay hidden and take their preset values from BaseFieldsParams; they
            // are shown only through the FieldImaMass built below.
            var buyAmount = AddFieldRequired(ima.BuyAmount, list, (FieldMoney field) =>
            {
                field.Visible = false;
                field.SetPreSelectedValue(BaseFieldsParams.BuyAmount);
            });
            var sellAmount = AddFieldRequired(ima.SellAmount, list, (FieldMoney field) =>
            {
                field.Visible = false;
                field.SetPreSelectedValue(BaseFieldsParams.SellAmount);
            });

            // Metall.ERROR means no metal is known yet. The metal is then taken from the currency
            // of the selected product on the exact side: the to resource for
            // DestinationFieldExact, and the from resource otherwise, including when AmountType is
            // null. If no value is selected, Metall stays ERROR.
            if (InnerParam.Metall == Common.Models.Metall.ERROR)
            {
                Common.Models.IProduct selectedProduct = null;
                if (InnerParam.AmountType == ExactAmountType.DestinationFieldExact)
                {
                    selectedProduct = toResource.AvailableValues.FirstOrDefault(x => x.Selected)?.Product;
                }
                else
                {
                    selectedProduct = fromResource.AvailableValues.FirstOrDefault(x => x.Selected)?.Product;
                }
                if (selectedProduct != null)
                {
                    InnerParam.Metall = Ima.ImaUtils.CurrencyToMetall(selectedProduct.Balance.Currency);
                }
            }

            // Created after the metal and direction are resolved above, since both are copied into
            // it right away.
            var massFields = new FieldImaMass(exactField, buyAmount, sellAmount, _rateManager);
            massFields.Metall = InnerParam.Metall;
            massFields.PaymentDirection = InnerParam.AmountType;
            list.Add(massFields);

            // The operation code goes in through AddField rather than AddFieldRequired and is
            // hidden.
            AddField(ima.OperationCode, list, (field) => field.Visible = false);

            list.Add(new FieldButton(FieldButtonType.InitialData));

            return list;
        }

        /// <summary>
        /// Returns null without an IMA document. Resource fields get titles only, and the money
        /// fields take currencies from whatever AmountType InnerParam already holds.
        /// </summary>
        protected override List<Payments.ViewModels.FieldViewModel> DocumentToList(Document document)
        {
            var ima = document.IMAPaymentDocument;
            if (ima == null)
                return null;
            var list = new List<Payments.ViewModels.FieldViewModel>();

            AddHeaderFields(ima, ref list);

            FieldResource fromResource, toResource;
            AddResourceFields(ima, out fromResource, out toResource, ref list);

            AddMoneyFields(ima, ref list);

            return list;
        }

        /// <summary>
        /// Unlike DocumentToList, this derives AmountType and Metall from the document's own
        /// resources first, because AddMoneyFields reads AmountType.
        /// </summary>
        protected override List<Payments.ViewModels.FieldViewModel> RepeatDocumentToList(Document document)
        {
            var ima = document.IMAPaymentDocument;
            if (ima == null)
                return null;
            var list = new List<Payments.ViewModels.FieldViewModel>();

            AddHeaderFields(ima, ref list);

            FieldResource fromResource, toResource;
            AddResourceFields(ima, out fromResource, out toResource, ref list);

            // PaymentDirectionType
            if (fromResource.Value != null)
                InnerParam.AmountType = fromResource.Value.Contains("im") ?
                        ExactAmountType.ChargeOffFieldExact : ExactAmountType.DestinationFieldExact;
            // The to resource is tested last, so it overrides the from result when both are set.
            // "im" in from gives ChargeOffFieldExact, and "im" in to gives DestinationFieldExact.
            // Example: from "im01" and to "acc02" gives ChargeOffFieldExact from both tests. If
            // both values are null, AmountType keeps its earlier value.
            if (toResource.Value != null)
                InnerParam.AmountType = toResource.Value.Contains("im") ?
                        ExactAmountType.DestinationFieldExact : ExactAmountType.ChargeOffFieldExact;

            // Metall
            Common.Models.IProduct selectedProduct = null;
            // Same product-to-metal lookup as InitialDataToList, but without the Metall.ERROR
            // check, so any selected product replaces the current metal.
            if (InnerParam.AmountType == ExactAmountType.DestinationFieldExact)
            {
                selectedProduct = toResource.AvailableValues.FirstOrDefault(x => x.Selected)?.Product;
            }
            else
            {
                selectedProduct = fromResource.AvailableValues.FirstOrDefault(x => x.Selected)?.Product;
            }
            if (selectedProduct != null)
            {
                InnerParam.Metall = Ima.ImaUtils.CurrencyToMetall(selectedProduct.Balance.Currency);
            }

            AddMoneyFields(ima, ref list);

            return base.RepeatDocumentToList(document);
        }

        /// <summary>
        /// Only the document number stays visible. Exact amount and operation code are added with
        /// AddField rather than as required fields.
        /// </summary>
        private void AddHeaderFields(IMAPaymentDocument obj, ref List<Payments.ViewModels.FieldViewModel> list)
        {
            AddFieldRequired(obj.DocumentNumber, list);
            AddFieldRequired(obj.DocumentDate, list, (field) => field.Visible = false);
            AddField(obj.ExactAmount, list, (field) => field.Visible = false);
            AddField(obj.OperationCode, list, (field) => field.Visible = false);
        }

        /// <summary>
        /// Both resource fields are returned through out parameters so RepeatDocumentToList can
        /// read their values and selections.
        /// </summary>
        private void AddResourceFields(IMAPaymentDocument obj, out FieldResource fromResource, out FieldResource toResource, ref List<Payments.ViewModels.FieldViewModel> list)
        {
            fromResource = AddFieldRequired(obj.FromResource, list, (FieldResource field) =>
            {
                field.Title = LocalizeStrings.Get("Счет списания");
            });
            toResource = AddFieldRequired(obj.ToResource, list, (FieldResource field) =>
            {
                field.Title = LocalizeStrings.Get("Счет зачисления");
            });
        }

        /// <summary>
        /// The amount on the exact side is titled as a mass in IMA currency, and the other is shown
        /// in RUB. For DestinationFieldExact that is BuyAmount in IMA and SellAmount in RUB; for
        /// any other AmountType, null included, it is the reverse. Gain follows BuyAmount's
        /// currency, and both course fields use the RUB/IMA pair.
        /// </summary>
        private void AddMoneyFields(IMAPaymentDocument obj, ref List<Payments.ViewModels.FieldViewModel> list)
        {
            AddFieldRequired(obj.BuyAmount, list, (FieldMoney field) =>
            {
                if (InnerParam.AmountType == ExactAmountType.DestinationFieldExact)
                {
                    field.Title = LocalizeStrings.Get("Масса");
                    field.SetCurrency(CurrenciesDictionary.IMA);
                }
                else
                {
                    field.SetCurrency(CurrenciesDictionary.RUB);
                }
            });

            AddFieldRequired(obj.SellAmount, list, (FieldMoney field) =>
            {
                if (InnerParam.AmountType != ExactAmountType.DestinationFieldExact)
                {
                    field.Title = LocalizeStrings.Get("Масса");
                    field.SetCurrency(CurrenciesDictionary.IMA);
                }
                else
                {
                    field.SetCurrency(CurrenciesDictionary.RUB);
                }
            });

            AddField(obj.Course, list, (FieldCourse field) => field.SetCurrency(CurrenciesDictionary.RUB, CurrenciesDictionary.IMA));
            AddField(obj.StandartCourse, list, (FieldCourse field) => field.SetCurrency(CurrenciesDictionary.RUB, CurrenciesDictionary.IMA));

            AddField(obj.Gain, list, (FieldMoney field) => field.SetCurrency(InnerParam.AmountType == ExactAmountType.DestinationFieldExact
                    ? CurrenciesDictionary.IMA : CurrenciesDictionary.RUB));
        }

        /// <summary>
        /// Returns false and adds nothing when the check has no IMA part. Otherwise it appends from
        /// resource, receiver, the amount with the RUB unit and the bought metal with a localized
        /// gram suffix, then returns true.
        /// </summary>
        public override bool BillToList(DocumentCheck documentCheck, List<FieldViewModel> list)
        {
            var imaPaymentCheck = documentCheck.ImaPaymentCheck;
            if (imaPaymentCheck == null)
                return false;

            AddBillField(imaPaymentCheck.FromResource, list);
            AddBillField(imaPaymentCheck.Receiver, list);
            AddBillField(imaPaymentCheck.Amount, list, (f) => f.PrepareNumValue(CurrenciesDictionary.RUB.ToString(1)));
            AddBillField(imaPaymentCheck.BuyIma, list, (f) => f.PrepareNumValue(LocalizeStrings.Get("гр.")));

            return true;
        }
    }
}
