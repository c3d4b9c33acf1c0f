/*
 * Builds the field lists for cancelling an autopayment and submits the cancellation.
 * InitialDataToList and DocumentToList share a layout: receiver, phone-number requisite, debit
 * card, hidden event type, floor limit and amount, daily limit with its hidden currency, start
 * date, and name. The initial-data version also adds the card id and a closing button, and throws
 * when the card is missing. InternalNext adds the link id to the collected values and saves the
 * payment through EribRequestManager.
 */
using System.Collections.Generic;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Payments.Steps.Workflow;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using System.Threading.Tasks;

namespace Jaltario.Payments.Steps
{
	public class RefuseAutoPaymentStep : BaseAutoPaymentStep
	{
        /// <summary>
        /// Dictionary.Add throws ArgumentException if the values already contain linkId, so the
        /// caller must not have set that key. The previous response supplies only the payment type
        /// for the save call.
        /// </summary>
        protected override Task<PaymentResponse> InternalNext(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields, Dictionary<string, string> dict)
        {
            dict.Add("linkId", InnerParam.Id);

            return EribRequestManager.PaymentSave(dict, previousResponse.PaymentType);
        }

		/// <summary>
		/// Returns null when there is no refuse payment and throws ConvertToListException when the
		/// card is null. Any other missing parts are handed to AddField and AddFieldRequired as
		/// they are.
		/// </summary>
		protected override List<FieldViewModel> InitialDataToList(InitialData initData)
		{
			var payment = initData.RefuseAutoPaymentPayment;
			if (payment == null)
			{
				return null;
			}

			var fields = new List<FieldViewModel>();

			AddFieldRequired(payment.ReceiverName, fields);

            var requisite = AddFieldRequired(payment.Requisite, fields, field => field.Title = LocalizeStrings.Get("Номер телефона"));

			AddFieldRequired(payment.CardId, fields);
            
			if (payment.Card == null)
			{
				throw new PayStep.ConvertToListException($"RefuseAutoPaymentStep {nameof(payment.Card)} is null");
			}

			AddFieldRequired(payment.Card, fields, field => field.Title = LocalizeStrings.Get("Счет списания"));

			AddFieldRequired(payment.ExecutionEventType, fields, field => { field.Visible = false; });

		    // currency is set inside the floor-currency callback by an ISO-code lookup on the
		    // field's value. It is then replaced by RUB when it is still null, whether the lookup
		    // returned null or the callback did not run. Both the floor limit and the amount use
		    // the result.
		    Currency currency = null;
			AddField(payment.AutoPaymentFloorCurrency, fields, field =>
                                                                {
                                                                    field.Visible = false;
                                                                    currency = CurrenciesDictionary.GetByIsoCode(field.Value);

                                                                });
            currency = currency ?? CurrenciesDictionary.RUB;

			AddField<FieldMoney>(payment.AutoPaymentFloorLimit, fields, field =>
															{
                                                                field.Title = LocalizeStrings.Get("При балансе менее");
                                                                field.SetCurrency(currency);
															});

            AddField<FieldMoney>(payment.Amount, fields, field =>
                                             {
                                                 field.Title = LocalizeStrings.Get("Пополнить телефон на сумму");
                                                 field.SetCurrency(currency);
                                             });

            // The daily limit takes its currency separately from the hidden total-amount currency
            // field. It falls back to RUB when that field is absent or has no selected currency.
            var autoPaymentTotalAmountField = AddField<FieldCurrency>(payment.AutoPaymentTotalAmountCurrency, fields, field => field.Visible = false);
			AddField<FieldMoney>(payment.AutoPaymentTotalAmountLimit, fields,
				field =>
				{
					field.Title = LocalizeStrings.Get("Максимальная сумма в день");
					field.SetCurrency(autoPaymentTotalAmountField?.SelectedCurrency ?? CurrenciesDictionary.RUB); 
				});
			AddField(payment.AutoPaymentStartDate, fields);
			AddFieldRequired(payment.AutoPaymentName, fields, field => field.Title = LocalizeStrings.Get("Название автоплатежа"));

            // The closing InitialData button; the document version has none.
            fields.Add(new FieldButton(FieldButtonType.InitialData));
			return fields;
		}

		/// <summary>
		/// Same layout as InitialDataToList, but without the card id or button, and a missing card
		/// does not throw. The floor currency here comes from the FieldCurrency's SelectedCurrency
		/// instead of an ISO-code lookup.
		/// </summary>
		protected override List<FieldViewModel> DocumentToList(Document document)
		{
			var document1 = document.RefuseAutoPaymentDocument;
			if (document1 == null)
			{
				return null;
			}

			var fields = new List<FieldViewModel>();

			AddFieldRequired(document1.ReceiverName, fields);

			AddFieldRequired(document1.Requisite, fields, field => field.Title = LocalizeStrings.Get("Номер телефона"));

			AddFieldRequired(document1.Card, fields, field => field.Title = LocalizeStrings.Get("Счет списания"));

			AddFieldRequired(document1.ExecutionEventType, fields, field => { field.Visible = false; });

		    Currency autoPaymentFloodCurrency = null;
			var autoPaymentFloodCurrencyField = AddField<FieldCurrency>(document1.AutoPaymentFloorCurrency, fields, field =>
                                                                                                          {
                                                                                                              field.Visible = false;
		                                                                                                  });
		    // A null currency field or a null selection gives RUB. This one currency is shared by
		    // the floor limit and the amount.
		    autoPaymentFloodCurrency = autoPaymentFloodCurrencyField?.SelectedCurrency ?? CurrenciesDictionary.RUB;
			AddField<FieldMoney>(document1.AutoPaymentFloorLimit, fields, field =>
															{
                                                                field.Title = LocalizeStrings.Get("При балансе менее");
                                                                field.SetCurrency(autoPaymentFloodCurrency);
															});

            AddField<FieldMoney>(document1.Amount, fields, field =>
                                             {
                                                 field.Title = LocalizeStrings.Get("Пополнить телефон на сумму");
                                                 field.SetCurrency(autoPaymentFloodCurrency);
                                             });

		    var autoPaymentTotalAmountField = AddField<FieldCurrency>(document1.AutoPaymentTotalAmountCurrency, fields, field => field.Visible = false);
			AddField<FieldMoney>(document1.AutoPaymentTotalAmountLimit, fields, field =>
				{
					field.Title = LocalizeStrings.Get("Максимальная сумма в день");
					field.SetCurrency(autoPaymentTotalAmountField?.SelectedCurrency ?? CurrenciesDictionary.RUB); 
				});
			AddField(document1.AutoPaymentStartDate, fields);
			AddFieldRequired(document1.AutoPaymentName, fields, field => field.Title = LocalizeStrings.Get("Название автоплатежа"));

			return fields;
		}
	}
}
