/*
 * Handles a payment to an organisation's account in several server round trips. The init request
 * returns initial data, which becomes the entry form. The next request saves the entered values
 * through one of three calls, picked by how the payment was started. If the save response lists
 * one matching recipient, a service payment is started at once and its fields are returned. If it
 * lists several, a selectable list is shown instead. Other responses are passed to the base step,
 * and document and check sections are turned into display field lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Interfaces.Dictionary;
using Jaltario.Interfaces.Models;
using Jaltario.Interfaces.Payments.OurCardParams;
using Jaltario.Payments.Data;
using Jaltario.Payments.Params;
using Jaltario.Payments.Steps.PayParams;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Params is typed as JurPaymentParams, and its StartPaymentType decides which save call
    /// PaymentNextRequest makes.
    /// </summary>
    public class JurPaymentStep : PayStep<JurPaymentParams>
    {
        #region override

        protected override FieldButton NextButton
        {
            get
            {
                return new FieldButton(FieldButtonType.NextStepPayment);
            }
        }


        protected override Task<PaymentResponse> InternalInit()
        {
            // The response from this call is expected to carry the initial data that
            // InitialDataToList turns into the entry form.
            return EribRequestManager.JurPaymentInit();
        }


        protected override async Task<PaymentResponse> InternalNext(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields, Dictionary<string, string> dict)
        {
            // When the previous response has initial data, the form values in dict are saved here,
            // and previousFields is not used. Any other response is handled by the base step.
            if (previousResponse.InitialData != null)
            {
                return await PaymentNextRequest(dict);
            }
            else
            {
                return await base.InternalNext(previousResponse, previousFields, dict);
            }            
        }

        private async Task<PaymentResponse> PaymentNextRequest(Dictionary<string, string> dict)
        {
            JurPaymentSaveResponse paymentSaveResponse;

            // Repeating a deposit-account template sends the stored operation's id, and a template
            // start sends the template's id. Every other start type does a first save with dict
            // alone.
            if (Params.StartPaymentType == PaymentFormType.TemplateChargeOffFromDepositaryAccount)
            {
                var repeatParams = Params.GetCustomParameters<RepeatPaymentParams>();
                paymentSaveResponse = await EribRequestManager.JurPaymentRepeat(dict, repeatParams.Operation.Id);               
            }
            else if (Params.StartPaymentType == PaymentFormType.JurTemplate)
            {
                var templateParams = Params.GetCustomParameters<TemplatePaymentParams>();
                paymentSaveResponse = await EribRequestManager.JurPaymentTemplate(dict, templateParams.Template.Id);            
            }
            else
            {
                paymentSaveResponse = await EribRequestManager.JurPaymentFirstSave(dict);               
            }

            return paymentSaveResponse;
        }

        protected override async Task<List<FieldViewModel>> NextCallBack(PaymentResponse obj)
        {
            var itemList = obj as JurPaymentSaveResponse;
            // itemList is null when obj is not a save response, and the null result falls back to
            // false through ?? so the base callback runs. An empty Payments array takes the same
            // path.
            if (!itemList?.Payments.IsEmpty() ?? false)
            {
                // With exactly one recipient there is nothing to choose, so the service payment
                // starts without showing a list. With two or more, the header is retitled and a
                // choice list is returned.
                if (itemList.Payments.Length == 1)
                {
                    return await InitServicePayment(itemList.Payments.First());
                }
                Header.Title = LocalizeStrings.Get("ВЫБЕРИТЕ ПОЛУЧАТЕЛЯ");
                return SelectServicePaymentList(itemList.Payments);
            }
            return await base.NextCallBack(obj);
        }

        /// <summary>
        /// Wraps the payment and stores the wrapper in Params as a RurPayJurParams. It then starts
        /// a service payment from the wrapper's billing, service and provider ids.
        /// </summary>
        private async Task<List<FieldViewModel>> InitServicePayment(Payment payment)
        {
            var elModel = new ServicePayment.ServicePaymentElementViewModel(payment);
            Params.AddCustomParameter(new RurPayJurParams { ServicePayment = elModel });
            var paymentData = elModel.GetPaymentData();
            var resultResponse = await EribRequestManager.ServicesPaymentsInit(paymentData.BillingId, paymentData.ServiceId, paymentData.ProviderId);
            // ResultResponse is overwritten even when the init call returns null. A null response
            // gives a null field list, and no status is set.
            ResultResponse = resultResponse;
            // The status is passed on only when a response is present.
            if (resultResponse != null)
            {
                StatusMessageService.SetDataToShow(resultResponse.Status);
            }
            return resultResponse != null ? ResponseToList(resultResponse, Params) : null;
        }

        private List<FieldViewModel> SelectServicePaymentList(Payment[] payments)
        {
            // Output is a leading explanation text followed by one editable recipient element per
            // payment, in array order.
            var list = new List<FieldViewModel>();
            list.Add(new FieldCustomString(LocalizeStrings.Get("По указанным реквизитам найдено несколько получателей. Для продолжения операции выберите нужного получателя перевода")));
            foreach (var p in payments)
            {
                var fieldService = new FieldServicePaymentElement(new ServicePayment.ServicePaymentElementViewModel(p));
                fieldService.Editable = true;
                list.Add(fieldService);
            }
            return list;
        }

        /// <summary>
        /// Returns null when the initial data has no organisation-payment section. Otherwise it
        /// builds the form in this order: debit source, receiver account, INN, BIC, external
        /// receiver, an initial-data button, then the operation UID.
        /// </summary>
        protected override List<FieldViewModel> InitialDataToList(InitialData initData)
        {
            var jp = initData.JurPayment;
            if (jp == null)
            {
                return null;
            }

            List<FieldViewModel> list = new List<FieldViewModel>();
            AddFieldRequired(jp.AvailableFromResources, list,
                field =>
                {
                    // The debit source is preselected from the shared base parameters, and the
                    // receiver account from InnerParam.AccountNumber.
                    field.SetPreSelectedValue(BaseFieldsParams.PreSelectedFromResource);                   
                });           
            AddFieldRequired(jp.ReceiverAccount, list,
                field =>
                {
                    field.SetPreSelectedValue(InnerParam.AccountNumber);          
                });
            AddFieldRequired(jp.ReceiverINN, list);
            AddFieldRequired(jp.ReceiverBIC, list);
            AddField(jp.ExternalReceiver, list);
            list.Add(new FieldButton(FieldButtonType.InitialData));
            // The operation UID from initial data is carried in the field list as payment data
            // under the key operationUID.
            list.Add(new FieldPaymentData("operationUID", jp.OperationUID));
            return list;
        }

        protected override List<FieldViewModel> DocumentToList(Document document)
        {
            // A null result discards the whole document view. That happens when this section, the
            // receiver, the bank inside present bank details, or the payment details is missing.
            // Absent bank details are tolerated.
            if (document.JurPaymentDocument == null)
            {
                return null;
            }

            var list = new List<FieldViewModel>();
            // Document number and date are added to the list but hidden.
            AddFieldRequired(document.JurPaymentDocument.DocumentNumber, list,
                    field =>
                    {
                        field.Visible = false;                       
                    });
            AddFieldRequired(document.JurPaymentDocument.DocumentDate, list,
                    field =>
                    {
                        field.Visible = false;
                    });         
            // This check comes after the number and date were added, so a missing receiver also
            // drops those fields.
            if (document.JurPaymentDocument.Receiver == null)
            {
                return null;
            }
            AddFieldRequired(document.JurPaymentDocument.Receiver.ReceiverName, list);                        
            AddFieldRequired(document.JurPaymentDocument.FromResource, list, field =>
            {
                // The source field is retitled with a localized label for the debit account,
                // whatever title it came with.
                field.Title = LocalizeStrings.Get("Счет списания");
            });             
            if (document.JurPaymentDocument.Receiver.BankDetails != null)
            {
                AddFieldRequired(document.JurPaymentDocument.Receiver.BankDetails.Account, list);
                AddFieldRequired(document.JurPaymentDocument.Receiver.BankDetails.AccountCurrency, list);
                AddFieldRequired(document.JurPaymentDocument.Receiver.BankDetails.Inn, list);
                AddFieldRequired(document.JurPaymentDocument.Receiver.BankDetails.Kpp, list);
                if (document.JurPaymentDocument.Receiver.BankDetails.Bank != null)
                {
                    AddFieldRequired(document.JurPaymentDocument.Receiver.BankDetails.Bank.Name, list);
                    AddFieldRequired(document.JurPaymentDocument.Receiver.BankDetails.Bank.Bic, list);
                    AddFieldRequired(document.JurPaymentDocument.Receiver.BankDetails.Bank.CorAccount, list);
                }
                else
                {
                    // Bank details without a bank make the whole document invalid, even though the
                    // account, INN and KPP fields were already added.
                    return null;
                }
            }
            if (document.JurPaymentDocument.PaymentDetails == null)
            {
                return null;
            }
            AddFieldRequired(document.JurPaymentDocument.PaymentDetails.BuyAmmount, list, (FieldMoney field) =>
            {
                // The amount is always shown in roubles, whatever currency the document itself
                // holds.
                field.SetCurrency(CurrenciesDictionary.RUB);               
            });
            if (document.JurPaymentDocument.PaymentDetails.Commission != null)
            {
                // Commission is shown only when present. It is built through FieldMoney.Create as
                // a visible money field rather than as a required field.
                AddField(FieldMoney.Create(document.JurPaymentDocument.PaymentDetails.Commission, null, true, visibility: true), list);
            }
            
            AddFieldRequired(document.JurPaymentDocument.PaymentDetails.Ground, list);
            AddFieldRequired(document.JurPaymentDocument.PaymentDetails.TaxPayment, list);
            return list;
        }               

        public override bool BillToList(DocumentCheck documentCheck, List<FieldViewModel> list)
        {
            var check = documentCheck.JurPaymentCheck;
            // Returning false tells the caller this check is not an organisation transfer's
            // receipt and leaves the list unchanged.
            if (check == null)
            {
                return false;
            }

            // Receipt lines are appended after whatever the list already holds, in this fixed
            // order. Returning true tells the caller this check was handled.
            AddBillField(check.FromResource, list);
            AddBillField(check.ReceiverName, list);
            AddBillField(check.ReceiverInn, list);
            AddBillField(check.ReceiverAccount, list);
            AddBillField(check.ReceiverBic, list);
            AddBillField(check.Amount, list);
            AddBillField(check.Comission, list);
            AddBillField(check.Ground, list);
            AddBillField(check.AuthCode, list);
            return true;
        }
        #endregion
    }
}
