/*
 * Builds the form for creating an auto-subscription from a Document. Fields come in this order:
 * receiver and bank details, the debit account, external fields, the subscription type, the ALWAYS
 * and INVOICE parameter groups, the name, and the commission. The type field's callback captures
 * the chosen type in a local, which is passed with each group key to SetDataToSelectField. A
 * missing section returns null, while a missing or empty type throws ConvertToListException.
 */
using System;
using System.Collections.Generic;
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.Core.Extensions;

namespace Jaltario.Payments.Steps
{
	public class CreateAutoSubscriptionStep : BaseAutoPaymentStep
	{
		protected override FieldButton NextButton
		{
			get
			{
				return new FieldButton(FieldButtonType.NextStepPayment);
			}
		}

		protected override List<FieldViewModel> DocumentToList(Document document)
		{
			CreateAutoSubscriptionDocument createAutoSubscriptionDocument = document.CreateAutoSubscriptionDocument;

			if (createAutoSubscriptionDocument == null)
			{
				return null;
			}

			var fields = new List<FieldViewModel>();

			if (createAutoSubscriptionDocument.Receiver == null)
			{
				return null;
			}

			// Description, name and service name stay visible here, while the auto-payment form
			// hides two of them.
			AddField(createAutoSubscriptionDocument.Receiver.Description, fields);
			AddField(createAutoSubscriptionDocument.Receiver.Name, fields);

			AddField(createAutoSubscriptionDocument.Receiver.ServiceName, fields);

			if (createAutoSubscriptionDocument.Receiver.BankDetails != null)
			{
				AddFieldRequired(createAutoSubscriptionDocument.Receiver.BankDetails.Inn, fields);
				AddFieldRequired(createAutoSubscriptionDocument.Receiver.BankDetails.Account, fields);

				// Bank details that have no bank stop the conversion with null.
				if (createAutoSubscriptionDocument.Receiver.BankDetails.Bank == null)
				{
					return null;
				}

				AddFieldRequired(createAutoSubscriptionDocument.Receiver.BankDetails.Bank.Name, fields);
				AddFieldRequired(createAutoSubscriptionDocument.Receiver.BankDetails.Bank.Bic, fields);
				AddField(createAutoSubscriptionDocument.Receiver.BankDetails.Bank.CorAccount, fields);
			}
			
			AddFieldRequired(createAutoSubscriptionDocument.FromResource, fields, f =>
			{
				f.Title = LocalizeStrings.Get("Счет списания");
			});

			if (createAutoSubscriptionDocument.PaymentDetails == null)
			{
				return null;
			}

			string autoPaymentName = null;

			if (createAutoSubscriptionDocument.PaymentDetails.ExternalFields != null)
			{
				// External fields keep document order, and the autoPaymentName == null check keeps
				// the first requisite value, not a later one.
				foreach (var externalField in createAutoSubscriptionDocument.PaymentDetails.ExternalFields)
				{
					AddField(externalField, fields, f =>
					{
						if (f.Name == "requisite" && autoPaymentName == null)
						{
							autoPaymentName = f.Value;
						}
					});
				}
			}

			// The operation code is added before the subscription parameters are checked, but a
			// null AutoSubParams still discards the list by returning null.
			AddField(createAutoSubscriptionDocument.PaymentDetails.OperationCode, fields, f => f.Visible = false);
			
			var autoSubParams = createAutoSubscriptionDocument.AutoSubParameters;

			if (autoSubParams == null) {
				return null;
			}

			string type = "";

			if (autoSubParams.Type == null)
			{
				throw new ConvertToListException(string.Format("CreateAutoSubscription {0} is null", "Type"));
			}


			FieldAutoPaymentSelect selectType = null;
			if (autoSubParams.Type.Type.Value == FieldType.Select)
			{
				selectType = AddFieldRequired(autoSubParams.Type, fields, (FieldAutoPaymentSelect f) =>
				{
					f.Title = LocalizeStrings.Get("Тип");

					if (f.AvailableValues.IsEmpty())
					{
						throw new ConvertToListException(string.Format("CreateAutoSubscription {0} is empty", "AvailableValues"));
					}

					// When no type is preset, the first option is chosen. For example, with
					// options ALWAYS and INVOICE and an empty Value, both f.Value and type become
					// ALWAYS.
					type = f.Value;

					if (string.IsNullOrEmpty(type))
					{
						f.Value = f.AvailableValues[0].Value;
						type = f.Value;
					}
				});

			}
			else
			{
				// выбран один тип срабатывания
				AddFieldRequired(autoSubParams.Type, fields, f =>
				{
					// A fixed type is hidden and locked. A read-only string showing
					// ConvertAutoSubscriptionType of its value is added for display.
					f.Editable = false;
					f.Visible = false;

					type = f.Value;

					if (string.IsNullOrEmpty(type))
					{
						throw new ConvertToListException(string.Format("CreateAutoSubscription {0} is empty", "type"));
					}

					fields.Add(new FieldString {
						Visible = true,
						Editable = false,
						Title = f.Title,
						Value = this.ConvertAutoSubscriptionType(f.Value)
					});
				});
			}


			// Each group passes its key along with the selector and the current type. selectType
			// is null when the type was fixed.
			if (autoSubParams.Always != null)
			{
				AddFieldRequired(autoSubParams.Always.EventType, fields, f => SetDataToSelectField(selectType, f, "ALWAYS", type));
				// Within the ALWAYS group only the next pay date is optional.
				AddField(autoSubParams.Always.NextPayDate, fields, f => SetDataToSelectField(selectType, f, "ALWAYS", type));
				AddFieldRequired(autoSubParams.Always.Amount, fields, (FieldMoney f) => {
					f.Title = LocalizeStrings.Get("Сумма");
					f.SetCurrency(CurrenciesDictionary.RUB);
					SetDataToSelectField(selectType, f, "ALWAYS", type); 
				});
			}

			if (autoSubParams.Invoice != null)
			{
				AddFieldRequired(autoSubParams.Invoice.EventType, fields, f => SetDataToSelectField(selectType, f, "INVOICE", type));
				AddFieldRequired(autoSubParams.Invoice.StartDate, fields, f => SetDataToSelectField(selectType, f, "INVOICE", type));
				AddFieldRequired(autoSubParams.Invoice.Amount, fields, (FieldMoney f) => {
					f.SetCurrency(CurrenciesDictionary.RUB);
					 SetDataToSelectField(selectType, f, "INVOICE", type);
				});
			}

			AddFieldRequired(autoSubParams.Name, fields, f => {
				f.Title = LocalizeStrings.Get("Название автоплатежа");
				// The requisite fills the name whenever it is empty, whether the field is editable
				// or not, which differs from the auto-payment form.
				if (autoPaymentName != null && string.IsNullOrEmpty(f.Value))
				{
					f.Value = autoPaymentName;
				}
			});

			AddField(autoSubParams.IsWithCommission, fields, f => f.Visible = false);

			// The currency field is hidden, but the returned field is kept so its value can choose
			// the commission's currency.
			var commissionCur = AddField(autoSubParams.CommissionCurrency, fields, f => f.Visible = false);

			if (commissionCur != null)
			{
				// An ISO code in the currency field picks the currency through
				// CurrenciesDictionary.GetByIsoCode, and an empty value falls back to RUB.
				AddField(autoSubParams.Commission, fields, (FieldMoney f) => f.SetCurrency(!string.IsNullOrEmpty(commissionCur.Value) ? CurrenciesDictionary.GetByIsoCode(commissionCur.Value) : CurrenciesDictionary.RUB));
			}
			else
			{
				// Without a currency field, the commission is added with no currency set by this
				// method.
				AddField(autoSubParams.Commission, fields);
			}

			return fields;
		}
	}
}
