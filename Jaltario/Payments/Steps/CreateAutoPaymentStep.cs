/*
 * Builds the form for creating an auto-payment. InternalInit requests setup with the billing,
 * service and provider ids of the service payment held in Params. DocumentToList converts a
 * Document into fields in this order: receiver and bank details, the debit account, the provider's
 * external fields, the trigger type, each trigger's parameter group, and then the payment name.
 * The trigger type is captured in a local by the type field's callback and passed with each group
 * key to SetDataToSelectField.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
	public class CreateAutoPaymentStep : BaseAutoPaymentStep
	{
		protected override FieldButton NextButton
		{
			get
			{
				return new FieldButton(FieldButtonType.NextStepPayment);
			}
		}

		protected override Task<PaymentResponse> InternalInit()
		{
			Jaltario.ServicePayment.PaymentElementData paymentData = this.Params.GetCustomParameters<RurPayJurParams>().ServicePayment.GetPaymentData();
			return EribRequestManager.AutoPaymentServicesPaymentsInit(paymentData.BillingId, paymentData.ServiceId, paymentData.ProviderId);
		}

		/// <summary>
		/// This step builds no form from initial data, and reaching this override throws
		/// ConvertToListException, so only DocumentToList produces fields for it.
		/// </summary>
		protected override List<FieldViewModel> InitialDataToList(InitialData initData)
		{
			throw new ConvertToListException("CreateAutoPayment InitialDataToList not implementation");
		}

		protected override List<FieldViewModel> DocumentToList(Document document)
		{
			CreateAutoPaymentDocument createAutoPaymentDocument = document.CreateAutoPaymentDocument;

			if (createAutoPaymentDocument == null)
			{
				return null;
			}

			var fields = new List<FieldViewModel>();

			// A missing receiver, bank or payment-details block stops the conversion with null
			// instead of returning the fields gathered so far.
			if (createAutoPaymentDocument.Receiver == null)
			{
				return null;
			}

			AddField(createAutoPaymentDocument.Receiver.Description, fields, f =>
			{
				f.Visible = false;
			});

			AddField(createAutoPaymentDocument.Receiver.Name, fields, f =>
			{
				f.Title = LocalizeStrings.Get("Получатель");
			});

			AddField(createAutoPaymentDocument.Receiver.ServiceName, fields, f =>
			{
				f.Visible = false;
			});

			// Bank details are optional, but once they are present the bank itself must be present
			// too, or the method returns null.
			if (createAutoPaymentDocument.Receiver.BankDetails != null)
			{
				AddFieldRequired(createAutoPaymentDocument.Receiver.BankDetails.Inn, fields);

				AddFieldRequired(createAutoPaymentDocument.Receiver.BankDetails.Account, fields);

				if (createAutoPaymentDocument.Receiver.BankDetails.Bank == null)
				{
					return null;
				}

				AddFieldRequired(createAutoPaymentDocument.Receiver.BankDetails.Bank.Name, fields);

				AddFieldRequired(createAutoPaymentDocument.Receiver.BankDetails.Bank.Bic, fields);

				AddField(createAutoPaymentDocument.Receiver.BankDetails.Bank.CorAccount, fields);
			}

			AddFieldRequired(createAutoPaymentDocument.FromResource, fields, (FieldResource f) => {
				f.Title = LocalizeStrings.Get("Счет списания");
			});

			if (createAutoPaymentDocument.PaymentDetails == null)
			{
				return null;
			}

			FieldViewModel sellAmountField = null;
			string autoPaymentName = null;

			if (createAutoPaymentDocument.PaymentDetails.ExternalFields != null)
			{
				// External fields are walked last to first, so they are added in reverse document
				// order. When several fields are named requisite, the last assignment to
				// autoPaymentName comes from the first one in the document.
				foreach (var externalField in createAutoPaymentDocument.PaymentDetails.ExternalFields.AsEnumerable().Reverse())
				{
					// The sellAmount field is built but held back here. It is appended after the
					// trigger parameters, just before the payment name.
					if (externalField.Name == "sellAmount")
					{
						sellAmountField = CreateFieldViewModel<FieldMoney>(externalField, f =>
						{
							f.Title = LocalizeStrings.Get("Пополнить телефон на сумму");
							f.SetCurrency(CurrenciesDictionary.RUB);
						});
					}
					else
					{
						AddField(externalField, fields, f =>
						{
							if (f.Name == "requisite")
							{
								// Remembered so it can prefill the auto-payment name further down.
								autoPaymentName = f.Value;
							}
						});
					}
				}
			}

			// Параметры автоплатежа
			if (createAutoPaymentDocument.AutoPaymentParameters == null)
			{
				return null;
			}

			var autoPaymentParameters = createAutoPaymentDocument.AutoPaymentParameters;

			// Тип срабатывания
			string type = "";
			FieldAutoPaymentSelect selectType = null;

			// Unlike the other sections, a missing trigger type is an error and does not give a
			// null result.
			if (autoPaymentParameters.AutoPaymentType == null)
			{
				throw new ConvertToListException(string.Format("CreateAutoPayment {0} null", "AutoPaymentType"));
			}

			// With a Select the user chooses the trigger, and the returned field is kept in
			// selectType for the parameter groups. Otherwise selectType stays null.
			if (autoPaymentParameters.AutoPaymentType.Type.Value == FieldType.Select)
			{
				selectType = AddFieldRequired(autoPaymentParameters.AutoPaymentType, fields, (FieldAutoPaymentSelect f) =>
				{
					// An empty choice list throws. An empty Value defaults to the first option:
					// with options REDUSE_OF_BALANCE and ONCE_IN_MONTH and no value, both f.Value
					// and type become REDUSE_OF_BALANCE.
					if (f.AvailableValues.IsEmpty())
					{
						throw new ConvertToListException(string.Format("CreateAutoPayment {0} is empty.", "AvailableValues"));
					}

					if (string.IsNullOrEmpty(f.Value))
					{
						f.Value = f.AvailableValues.FirstOrDefault()?.Value;
					}

					// type is written inside the callback, and every parameter group below reads
					// it.
					type = f.Value;
				});

			}
			else
			{
				// выбран один тип срабатывания
				AddFieldRequired(autoPaymentParameters.AutoPaymentType, fields, f => {
					// The single fixed type stays among the fields as a hidden, locked field. A
					// separate read-only string shows its value as converted by
					// ConvertExecutionEventType.
					f.Editable = false;
					f.Visible = false;

					type = f.Value;

					if (string.IsNullOrEmpty(type))
					{
						throw new ConvertToListException(string.Format("CreateAutoPayment {0} value is null", "AutoPaymentType"));
					}

					fields.Add(new FieldString {
						Visible = true,
						Editable = false,
						Title = f.Title,
						Value = this.ConvertExecutionEventType(f.Value)
					});
				});
			}

			// Each trigger group is added only when present. Every field in a group passes the
			// group's key, the selector and the current type to SetDataToSelectField.
			if (autoPaymentParameters.ReduseOfBalance != null)
			{
				AddFieldRequired(autoPaymentParameters.ReduseOfBalance.FloorLimit, fields, f =>
				{
					f.Title = LocalizeStrings.Get("При балансе менее");
					(f as FieldMoney)?.SetCurrency(CurrenciesDictionary.RUB);
					this.SetDataToSelectField(selectType, f, "REDUSE_OF_BALANCE", type);
				});
				// The daily limit is optional, unlike the floor limit, and is typed as money
				// directly.
				AddField(autoPaymentParameters.ReduseOfBalance.AutoPaymentTotalAmountLimit, fields, (FieldMoney f) => {
					f.Title = LocalizeStrings.Get("Максимальная сумма в день");
					f.SetCurrency(CurrenciesDictionary.RUB);
					this.SetDataToSelectField(selectType, f, "REDUSE_OF_BALANCE", type);
				});
			}

			if (autoPaymentParameters.OnceInYear != null)
			{
				AddFieldRequired(autoPaymentParameters.OnceInYear.AutoPaymentStartDate, fields, f => this.SetDataToSelectField(selectType, f, "ONCE_IN_YEAR", type));
				AddFieldRequired(autoPaymentParameters.OnceInYear.Month, fields, f => this.SetDataToSelectField(selectType, f, "ONCE_IN_YEAR", type));
				AddFieldRequired(autoPaymentParameters.OnceInYear.FirstPaymentDate, fields, f => this.SetDataToSelectField(selectType, f, "ONCE_IN_YEAR", type));
			}

			if (autoPaymentParameters.OnceInQuarter != null)
			{
				AddFieldRequired(autoPaymentParameters.OnceInQuarter.AutoPaymentStartDate, fields, f => this.SetDataToSelectField(selectType, f, "ONCE_IN_QUARTER", type));
				AddFieldRequired(autoPaymentParameters.OnceInQuarter.Months, fields, f => this.SetDataToSelectField(selectType, f, "ONCE_IN_QUARTER", type));
				AddFieldRequired(autoPaymentParameters.OnceInQuarter.FirstPaymentDate, fields, f => this.SetDataToSelectField(selectType, f, "ONCE_IN_QUARTER", type));
			}

			if (autoPaymentParameters.OnceInMonth != null)
			{
				AddFieldRequired(autoPaymentParameters.OnceInMonth.AutoPaymentStartDate, fields, f => this.SetDataToSelectField(selectType, f, "ONCE_IN_MONTH", type));
				AddFieldRequired(autoPaymentParameters.OnceInMonth.FirstPaymentDate, fields, f => this.SetDataToSelectField(selectType, f, "ONCE_IN_MONTH", type));
			}

			if (autoPaymentParameters.ByInvoice != null)
			{
				AddFieldRequired(autoPaymentParameters.ByInvoice.MaxSum, fields, (FieldMoney f) => {
					f.SetCurrency(CurrenciesDictionary.RUB);
					this.SetDataToSelectField(selectType, f, "BY_INVOICE", type);
				});
			}

			AddField(sellAmountField, fields);

			AddFieldRequired(autoPaymentParameters.AutoPaymentName, fields, f => {
				f.Title = LocalizeStrings.Get("Название автоплатежа");
				// The remembered requisite fills the name only when the field is editable and
				// still empty, so a name the document already carries is never replaced.
				if (autoPaymentName != null && f.Editable && string.IsNullOrEmpty(f.Value))
				{
					f.Value = autoPaymentName;
				}
			});

			// The operation code is kept as a hidden field at the end of the list.
			AddField(createAutoPaymentDocument.PaymentDetails.OperationCode, fields, f => f.Visible = false);

			return fields;
		}
	}
}
