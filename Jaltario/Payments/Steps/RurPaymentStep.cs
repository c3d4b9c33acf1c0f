/*
 * Builds the field lists for a ruble payment across its stages: initial data, the filled document
 * shown for confirmation, and the receipt, choosing headers, visibility and captions by the
 * receiver sub-type held in InnerParam.Type. DocumentToList also stores the confirm caption that
 * GetConfirmButton later returns, so it must run before the button is built. The two GetSubStep
 * overloads route the flow: they first try the current sub-type, then take a sub-type from the
 * server response and try again. After a Next call, a commission notice in the status messages
 * hides the commission line on the money field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
    public class RurPaymentStep : PayStep<RurPaymentParams>
    {
        protected override async Task<PaymentResponse> InternalInit()
        {
            // Passes the payment type and two flags from the inner parameters: whether the
            // receiver came from the address book and whether a public key is required.
            var response = await EribRequestManager.RurPaymentInit(Params.PaymentType, InnerParam.IsFromAddrBook, InnerParam.IsPublicKeyRequired);
            return response;
        }

        protected override async Task<List<FieldViewModel>> NextCallBack(PaymentResponse response)
        {
            var list = await base.NextCallBack(response);
            // Runs after the base class has built the list, so the money field it looks for is
            // already in it.
            NextStatusMessagesHandler(response.Status, ref list);
            return list;
        }

        private void NextStatusMessagesHandler(Status status, ref List<FieldViewModel> list)
        {
            var comissionText = LocalizeStrings.Get("за данную операцию может взиматься комиссия в соответствии с тарифами банка. сумму комиссии вы можете посмотреть на сайте банка");
            // The check is case-insensitive and needs only one status message containing the
            // localized commission notice; without a match the list is left as it is.
            if (!status.AllMessages.Any
                    (
                        x => x.Text.Contains(comissionText, StringComparison.OrdinalIgnoreCase)
                    ))
                return;
            var fieldMoneyWithComission
                = (FieldMoneyWithComission)list.FirstOrDefault(x => x is FieldMoneyWithComission);
            // Lists built from initial data or receipts may have no composite money field, so a
            // missing one is simply skipped.
            if (fieldMoneyWithComission == null)
                return;
            fieldMoneyWithComission.DontShowComission = true;
        }

        protected override List<FieldViewModel> InitialDataToList(InitialData initData)
        {
            var dataModel = initData.RurPayment;
            // Null, not an empty list, when the response carries no ruble payment data.
            if (dataModel == null)
                return null;

            var result = new List<FieldViewModel>();
            // Document number and date are required but hidden, so they stay in the list without
            // being shown at this stage.
            AddFieldRequired(dataModel.DocumentNumber, result, @field => @field.Visible = false);
            AddFieldRequired(dataModel.DocumentDate, result, @field => @field.Visible = false);

            return result;
        }

        protected override List<FieldViewModel> DocumentToList(Document doc)
        {
            var document = doc.RurPaymentDocument;
            // Returns null when the document is not a ruble payment document.
            if (document == null)
                return null;

            var fields = new List<FieldViewModel>();
            AddFieldRequired(document.DocumentDate, fields, @field => @field.Visible = false);
            AddHeader(fields);

            /*сумма на зачисление, комиссия*/
            var moneyField = AddFieldMoneyWithComission(document, fields).Amount;

            /*источник перевода*/
            AddFieldRequired<FieldResource>
            (
                document.FromResource,
                fields,
                @field =>
                {
                    @field.Title = LocalizeStrings.Get("Счет списания");
                }
            );

            AddField<FieldP2PMessage>(document.Message, fields);

            /*получатель, р/с, иик, инн, адрес*/
            AddField<FieldInform>(document.ReceiverName, fields,
                @field =>
                {
                    // An empty receiver name keeps no preselected value.
                    if (string.IsNullOrEmpty(@field.Value))
                        return;
                    var array = @field.Value.Split(' ');
                    // Each space-separated word goes through ToUpperFirstChar, and the words are
                    // joined again with single spaces.
                    var preSelVal
                        = string.Join(" ", array.Select(w => w.ToUpperFirstChar()));
                    @field.SetPreSelectedValue(preSelVal);
                }
            );
            AddField<FieldInform>(document.ReceiverAccount, fields);
            if (!InnerParam.Type.HasFlag(RurPaymentReceiverSubType.P2PCard | RurPaymentReceiverSubType.ByPhone | RurPaymentReceiverSubType.Crowdgifting))
                AddField<FieldInform>(document.ReceiverPhone, fields);

            // For AliPay and Stored receivers the INN and address must be seen, so both are forced
            // visible below.
            var visibleAccFields
                = InnerParam.Type == RurPaymentReceiverSubType.AliPay ||
                  InnerParam.Type == RurPaymentReceiverSubType.Stored;

            // The |= only switches visibility on: a field the server already marked visible stays
            // visible for every sub-type.
            AddField<FieldInform>
            (
                document.ReceiverInn,
                fields,
                @field => @field.Visible |= visibleAccFields
            );
            AddField<FieldInform>
            (
                document.ReceiverAddress,
                fields,
                @field => @field.Visible |= visibleAccFields
            );

            // Bank, BIC and correspondent account fields are added only when the document has a
            // bank info block.
            if (document.BankInfo != null)
            {
                AddField<FieldInform>(document.BankInfo.Bank, fields);
                AddField<FieldInform>(document.BankInfo.ReceiverBic, fields);
                AddField<FieldInform>(document.BankInfo.ReceiverCorAccount, fields);
            }

            AddField<FieldInform>(document.AdmissionDate, fields);
            AddFieldRequired<FieldInform>(document.DocumentNumber, fields);

            // Built from the composite money field's value and currency postfix, so with value
            // 1500 the button reads the localized label, then 1500, then the postfix.
            // GetConfirmButton reads this field.
            _confirmText = $"{LocalizeStrings.Get("Перевести")} " +
                           $"{moneyField.Value} " +
                           $"{moneyField.CurrencyPostfix}";

            return fields;
        }

        /// <summary>
        /// Null until DocumentToList has run for a ruble document.
        /// </summary>
        private string _confirmText;

        protected override FieldButton GetConfirmButton()
            => new FieldButton(FieldButtonType.Confirm, _confirmText);

        private FieldViewModel AddHeader(List<FieldViewModel> list)
        {
            // No header is added when there is no receiver number; the return value is the added
            // header or null.
            if (InnerParam.Number == null)
                return null;
            // Only card, phone and crowdgifting transfers get a header, each showing
            // InnerParam.Number; crowdgifting also receives the IncomingCrowdgifting value.
            switch (InnerParam.Type)
            {
                case RurPaymentReceiverSubType.P2PCard:
                    var p2PCardHeader = new FieldP2PCardHeader {Value = InnerParam.Number};
                    return AddField(p2PCardHeader, list);
                case RurPaymentReceiverSubType.ByPhone:
                    var p2PContactHeader = new FieldP2PContactHeader {Value = InnerParam.Number};
                    return AddField(p2PContactHeader, list);
                case RurPaymentReceiverSubType.Crowdgifting:
                    var p2PCrowdgiftingHeader
                        = new FieldP2PCrowdgiftingHeader(InnerParam.IncomingCrowdgifting) {Value = InnerParam.Number};
                    return AddField(p2PCrowdgiftingHeader, list);
                default:
                    return null;
            }
        }

        private FieldMoneyWithComission AddFieldMoneyWithComission(RurPaymentDocument document,
            List<FieldViewModel> list)
        {
            // The sell currency, read as an ISO code, sets the currency of the sell amount and the
            // commission; RUB is used when it is missing or empty.
            var currencyField = FieldViewModel.Create(document.SellCurrency);
            var fieldMoney = new FieldMoneyWithComission {Title = LocalizeStrings.Get("Сумма")};
            // The sell amount, buy amount and commission are added as hidden fields and also
            // attached to the composite field, which is what the user sees.
            AddField<FieldMoney>(document.SellAmount, list, @field =>
            {
                @field.Visible = false;
                if (!string.IsNullOrEmpty(currencyField?.Value))
                    @field.SetCurrency(CurrenciesDictionary.GetByIsoCode(currencyField.Value));
                fieldMoney.SellAmount = @field;
            });

            AddField<FieldMoney>(document.BuyAmount, list, @field =>
            {
                @field.Visible = false;
                // The buy amount is always in rubles.
                @field.SetCurrency(CurrenciesDictionary.RUB);
                if (string.IsNullOrEmpty(@field.Value))
                    document.BuyAmount.Visible = false;
                fieldMoney.BuyAmount = @field;
            });

            var curr = string.IsNullOrEmpty(currencyField?.Value)
                ? CurrenciesDictionary.RUB
                : CurrenciesDictionary.GetByIsoCode(currencyField.Value);
            var margin = false;
            AddField(FieldMoney.Create(document.Commission, curr, margin, true), list, @field =>
            {
                @field.Visible = false;
                fieldMoney.Comission = @field;
            });
            // Prepare is called only after the three AddField calls that assign the parts, and the
            // composite is appended after its hidden parts.
            fieldMoney.Prepare();
            AddField(fieldMoney, list);

            return fieldMoney;
        }

        public override bool BillToList(DocumentCheck documentCheck, List<FieldViewModel> list)
        {
            var check = documentCheck.RurPaymentCheck;
            // Leaves the list untouched and returns false when the check is not a ruble payment
            // check.
            if (check == null)
                return false;

            // Receipt lines are appended in this fixed order, eleven in all.
            AddBillField(check.FromResource, list);
            AddBillField(check.Receiver, list);
            AddBillField(check.Amount, list);
            AddBillField(check.Comission, list);
            AddBillField(check.AuthCode, list);
            AddBillField(check.Ground, list);
            AddBillField(check.ReceiverBic, list);
            AddBillField(check.ReceiverInn, list);
            AddBillField(check.ReceiverAccount, list);
            AddBillField(check.ReceiverCorAccount, list);
            AddBillField(check.ReceiverName, list);

            return true;
        }

        /// <summary>
        /// Sub-types this step handles itself; derived steps override it, because GetSubStep is
        /// sealed and returns this when SubType has the flag of the current type.
        /// </summary>
        protected virtual RurPaymentReceiverSubType SubType => RurPaymentReceiverSubType.Unknown;

        protected sealed override PayStep GetSubStep(PayParameters param)
        {
            var innerType = InnerParam.Type;
            switch (innerType)
            {
                // Unknown skips the self check and, in the second switch, falls to default, so the
                // step stays on itself.
                case RurPaymentReceiverSubType.Unknown:
                    break;
                default:
                    if (SubType.HasFlag(innerType))
                        return this;
                    break;
            }
            // Maps each known sub-type to the form that handles it; for example ByPhone goes to
            // the P2P confirmation form, and Common and Abroad go to the receiver search form.
            switch (innerType)
            {
                case RurPaymentReceiverSubType.Crowdgifting:
                    return GetStep(PaymentFormType.ProvidePhoto, param);
                case RurPaymentReceiverSubType.P2PCard:
                case RurPaymentReceiverSubType.ByPhone:
                    return GetStep(PaymentFormType.ConfirmP2P, param);
                case RurPaymentReceiverSubType.Common:
                case RurPaymentReceiverSubType.Abroad:
                    return GetStep(PaymentFormType.RecvsSearchOn, param);
                case RurPaymentReceiverSubType.AliPay:
                case RurPaymentReceiverSubType.Stored:
                    return GetStep(PaymentFormType.RecvsSearchAccount, param);
                default:
                    return this;
            }
        }

        protected override PayStep GetSubStep(PaymentResponse resultResponse, PayParameters param)
        {
            var subStep = GetSubStep(param);
            // When the current type already routes elsewhere the response is not examined.
            if (subStep != this)
                return subStep;

            if (resultResponse.InitialData != null)
            {
                RurPaymentReceiverSubType subType;
                // The receiver sub-type text from the initial data is parsed as an enum name; if
                // it does not parse, InnerParam.Type stays unchanged and routing is retried with
                // it.
                if (Enum.TryParse(FieldViewModel.Create(resultResponse.InitialData.RurPayment.ReceiverSubType).Value, out subType))
                    InnerParam.Type = subType;
                subStep = GetSubStep(param);
            }
            else if (resultResponse.Document != null)
            {
                var document = resultResponse.Document.RurPaymentDocument;
                var isFundPayment = FieldViewModel.Create(document?.IsFundPayment);
                var fundResponseId = FieldViewModel.Create(document?.FundResponseId);
                // A document counts as crowdgifting only when IsFundPayment equals the lowercase
                // text of true and FundResponseId is non-empty; for example, IsFundPayment true
                // with an empty id leaves the type as it was.
                if (isFundPayment?.Value == true.ToLowerString())
                    if (!string.IsNullOrEmpty(fundResponseId?.Value))
                        InnerParam.Type = RurPaymentReceiverSubType.Crowdgifting;
                subStep = GetSubStep(param);
            }
            return subStep;
        }
    }

    public static class RurPaymentReceiverSubTypeEx
    {
        /// <summary>
        /// Converts a sub-type to the name sent to the server.
        /// </summary>
        public static string ToServerString(this RurPaymentReceiverSubType type)
        {
            switch (type)
            {
                case RurPaymentReceiverSubType.Crowdgifting:
                    // Crowdgifting is sent under the ByPhone name; all other types are sent under
                    // their own enum name.
                    return Jaltario.Core.EnumHolder<RurPaymentReceiverSubType>.GetName(RurPaymentReceiverSubType.ByPhone);
                default:
                    return Jaltario.Core.EnumHolder<RurPaymentReceiverSubType>.GetName(type);
            }
        }
    }
}
