/*
 * Turns edit-autopayment data into an ordered list of field view models for the payment form, once
 * from the initial data and once from the saved document. InitialDataToList reads the execution
 * event type first and keeps it in a captured local that every later parameter-group callback
 * hands to SetDataToSelectField. It adds each periodic, balance-based and invoice-based group that
 * is present and ends with an initial-data button. DocumentToList shows only the group that
 * matches the event type, and returns null when that group or a usable type is missing. Both hide
 * the requisite name and copy its value into the requisite's title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jaltario.Common;
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
	/// <summary>
	/// Edit-autopayment step; only the two conversions to field lists are overridden here.
	/// </summary>
	public class EditAutoPaymentStep : BaseAutoPaymentStep
	{
		/// <summary>
		/// Returns null when the initial data holds no edit-autopayment payment. It throws
		/// ConvertToListException when the auto-payment parameters or their event type are missing,
		/// or when the event type has no usable value.
		/// </summary>
		protected override List<FieldViewModel> InitialDataToList(InitialData initData)
		{
			var payment = initData.EditAutoPaymentPayment;

			if (payment == null)
			{
				return null;
			}

			var fields = new List<FieldViewModel>();

			// Recipient is put into the list but hidden, so it is carried along without being
			// shown.
			AddFieldRequired(payment.Recipient, fields, field => field.Visible = false);

			AddFieldRequired(payment.ReceiverName, fields);

			AddFieldRequired(payment.FromResource, fields, field => field.Title = LocalizeStrings.Get("Счет списания"));
		    // Requisite is added from inside the requisite-name callback. That places it right
		    // after the hidden name and gives it the name's value as its title. The title is
		    // written onto the source object before AddFieldRequired builds a field from it.
		    AddFieldRequired(payment.RequisiteName,
		                     fields,
		                     requisiteName =>
		                     {
		                         requisiteName.Visible = false;
                                 if (payment.Requisite != null)
                                 {
                                     payment.Requisite.Title = requisiteName.Value;
                                 }
		                         AddFieldRequired(payment.Requisite, fields);
		                     });
            // Unlike a missing payment, which only yields null, missing parameters or a missing
            // event type are errors that name the property.
            if (payment.AutoPaymentParameters == null)
            {
                throw new ConvertToListException($"EditAutoPayment {nameof(payment.AutoPaymentParameters)} is null");
            }
            var autoPaymentParameters = payment.AutoPaymentParameters;
		    // type is filled in by the event-type callback below and captured by the later group
		    // callbacks, which pass it to SetDataToSelectField. This relies on the event-type
		    // field being added before any group. fieldAutoPaymentSelect stays null unless the
		    // event type is a list.
		    var type = "";
            FieldAutoPaymentSelect fieldAutoPaymentSelect = null;
            if (autoPaymentParameters.ExecutionEventType == null)
			{
                throw new ConvertToListException($"EditAutoPayment {nameof(autoPaymentParameters.ExecutionEventType)}");
			}
            // A list event type becomes a FieldAutoPaymentSelect. An empty option list is an
            // error. An empty current value defaults to the first option: with options
            // [ONCE_IN_MONTH, BY_INVOICE] and no value, both field.Value and type become
            // ONCE_IN_MONTH.
            if (autoPaymentParameters.ExecutionEventType.Type.Value == FieldType.List)
            {
                fieldAutoPaymentSelect = AddFieldRequired<FieldAutoPaymentSelect>(autoPaymentParameters.ExecutionEventType, 
                    fields, field =>
                                           {
                                               if (field.AvailableValues.IsEmpty())
                                               {
                                                   throw new ConvertToListException($"EditAutoPayment {nameof(autoPaymentParameters.ExecutionEventType)} is empty");
                                               }
                                               type = field.Value;
                                               if (string.IsNullOrEmpty(type))
                                               {
                                                   field.Value = field.AvailableValues.FirstOrDefault()?.Value;
                                                   type = field.Value;
                                               } 
                                           });
            }
            else
            {
                // A non-list event type keeps the raw field hidden and read-only. A separate
                // visible, non-editable FieldString with the same title shows
                // ConvertExecutionEventType of its value. Here an empty value throws, because
                // there is no option list to default from.
                AddFieldRequired(autoPaymentParameters.ExecutionEventType, fields, field =>
                                                         {
                                                             field.Editable = false;
                                                             field.Visible = false;
                                                             type = field.Value;
                                                             if (string.IsNullOrEmpty(type))
                                                             {
                                                                 throw new ConvertToListException($"EditAutoPayment {nameof(autoPaymentParameters.ExecutionEventType)} is empty");
                                                             }
                                                             fields.Add(new FieldString
                                                             {
                                                                 Visible =  true,
                                                                 Editable = false,
                                                                 Title = field.Title,
                                                                 Value = ConvertExecutionEventType(field.Value)
                                                             });
                                                         });
            }
		    
            // Every group whose parameters are present is added, whatever the current type. The
            // third argument to SetDataToSelectField names the type codes the group belongs to;
            // here the three periodic codes are run together in one string.
            if (autoPaymentParameters.Periodic != null)
            {
				AddFieldRequired(autoPaymentParameters.Periodic.AutoPaymentStartDate, fields, 
                    field => SetDataToSelectField(fieldAutoPaymentSelect, field, "ONCE_IN_YEARONCE_IN_QUARTERONCE_IN_MONTH", type));
				AddFieldRequired(autoPaymentParameters.Periodic.FirstPaymentDate, fields, 
                    field => SetDataToSelectField(fieldAutoPaymentSelect, field, "ONCE_IN_YEARONCE_IN_QUARTERONCE_IN_MONTH", type));
            }
            if (autoPaymentParameters.ReduseOfBalance != null)
            {
                // The floor limit gets RUB only if the built field turns out to be a FieldMoney.
                // The daily total limit is requested as FieldMoney through AddField, so
                // SetCurrency needs no cast there.
                AddFieldRequired(autoPaymentParameters.ReduseOfBalance.AutoPaymentFloorLimit, fields,
                    field =>
									   {
								           field.Title = LocalizeStrings.Get("При балансе менее");
                                           (field as FieldMoney)?.SetCurrency(CurrenciesDictionary.RUB);
									       SetDataToSelectField(fieldAutoPaymentSelect, field, "REDUSE_OF_BALANCE", type);
                                           
                                       });
                AddField<FieldMoney>(autoPaymentParameters.ReduseOfBalance.AutoPaymentTotalAmountLimit, fields, field =>
                                                                                                        {
								                                                                            field.Title = LocalizeStrings.Get("Максимальная сумма в день");
												                                                            field.SetCurrency(CurrenciesDictionary.RUB);
												                                                            SetDataToSelectField(fieldAutoPaymentSelect, field, "REDUSE_OF_BALANCE", type);
                                                                                                        });
            }
		    if (autoPaymentParameters.ByInvoice != null)
		    {
                // Invoice-based groups only carry a floor limit, tied to the BY_INVOICE code.
                AddFieldRequired(autoPaymentParameters.ByInvoice.AutoPaymentFloorLimit, fields, field =>
                                                                                                 {
								                                                                     (field as FieldMoney)?.SetCurrency(CurrenciesDictionary.RUB);
								                                                                     SetDataToSelectField(fieldAutoPaymentSelect, field, "BY_INVOICE", type);
                                                                                                 });
		    }
			// Amount comes after all groups and is set to RUB, whatever type was chosen.
			AddField<FieldMoney>(payment.Amount, fields, field =>
                                           {
                                               field.SetCurrency(CurrenciesDictionary.RUB);
                                               field.Title = LocalizeStrings.Get("Пополнить телефон на сумму");
                                           });
            
			// The name is titled here and sits just before the closing button.
			AddFieldRequired(autoPaymentParameters.AutoPaymentName, fields, field => field.Title = LocalizeStrings.Get("Название автоплатежа"));

		    // The InitialData button closes this list; DocumentToList appends no button.
		    fields.Add(new FieldButton(FieldButtonType.InitialData));
			return fields;
		}

		/// <summary>
		/// Returns null rather than throwing when any of these is missing: the document part, the
		/// auto-payment parameters, a usable event type, or the parameter group that type needs.
		/// Field order here puts FromResource after the requisite, unlike InitialDataToList.
		/// </summary>
		protected override List<FieldViewModel> DocumentToList(Document document)
		{
			var document1 = document.EditAutoPaymentDocument;
			if (document1 == null)
			{
				return null;
			}

			var fields = new List<FieldViewModel>();

            AddFieldRequired(document1.ReceiverName, fields);
            // The returned hidden requisite-name field supplies the requisite's title. The title
            // is written onto the source object before the requisite itself is added.
            var requisiteName = AddFieldRequired(document1.RequisiteName, fields, field => field.Visible = false);
            if (document1.Requisite != null)
            {
                document1.Requisite.Title = requisiteName.Value;
            }
            AddFieldRequired(document1.Requisite, fields);
            AddFieldRequired(document1.FromResource, fields, field => field.Title = LocalizeStrings.Get("Счет списания"));

            if (document1.AutoPaymentParameters != null)
            {
                var autoPaymentParameters = document1.AutoPaymentParameters;
                // The event type is always hidden and read-only in the document view. Only its
                // value decides which parameter group follows.
                FieldViewModel executionEventField = AddFieldRequired(autoPaymentParameters.ExecutionEventType, fields, field => { field.Editable = false; field.Visible = false; });
                var type = executionEventField.Value;
                // An empty value falls back to the first available value when the field is a
                // FieldList, and that value is written back into the field. With no list or no
                // options, the whole conversion returns null.
                if (string.IsNullOrEmpty(type))
                {
                    var fieldList = executionEventField as FieldList;
                    if (fieldList?.AvailableValues?.Count > 0)
                    {
                        fieldList.Value = fieldList.AvailableValues[0].Value;
                        type = fieldList.AvailableValues[0].Value;
                    }
                    else
                    {
				        return null;
                    }
                }
                // Only the group matching type is shown. For example, REDUSE_OF_BALANCE with
                // ReduseOfBalance present adds the floor limit, then the amount, then the daily
                // total limit. A type matching none of the three branches adds no group fields and
                // no amount, but still gets the name.
                if (type == "ONCE_IN_YEAR" || type == "ONCE_IN_QUARTER" || type == "ONCE_IN_MONTH")
                {
                    if (autoPaymentParameters.Periodic != null)
                    {
						AddFieldRequired(autoPaymentParameters.Periodic.AutoPaymentStartDate, fields);
						AddFieldRequired(autoPaymentParameters.Periodic.FirstPaymentDate, fields);
						// Periodic types show start date, first payment date and then the amount
						// in RUB.
						AddField<FieldMoney>(document1.Amount, fields, field =>
														   {
															   field.Title = LocalizeStrings.Get("Пополнить телефон на сумму");
															   field.SetCurrency(CurrenciesDictionary.RUB);
														   }
                        );
                    }
                    else
                    {
				        return null;
                    }
                }
                else if (type == "REDUSE_OF_BALANCE")
                {
                    if (autoPaymentParameters.ReduseOfBalance != null)
                    {
						AddFieldRequired(autoPaymentParameters.ReduseOfBalance.AutoPaymentFloorLimit, fields,
							field =>
									   {
									       field.Title = LocalizeStrings.Get("При балансе менее");
									       (field as FieldMoney)?.SetCurrency(CurrenciesDictionary.RUB);
									   });
						AddField<FieldMoney>(document1.Amount, fields, field =>
														   {
														       field.Title = LocalizeStrings.Get("Пополнить телефон на сумму");
														       field.SetCurrency(CurrenciesDictionary.RUB);
														   });
						AddField<FieldMoney>(autoPaymentParameters.ReduseOfBalance.AutoPaymentTotalAmountLimit, fields, field =>
                                                                                                            {
							                                                                                    field.Title = LocalizeStrings.Get("Максимальная сумма в день");
															                                                    field.SetCurrency(CurrenciesDictionary.RUB);
                                                                                                            });
                    }
                    else
                    {
				        return null;
                    }
                }
                else if (type == "BY_INVOICE")
                {
                    // Invoice types show only the floor limit and the amount, both in RUB.
                    if (autoPaymentParameters.ByInvoice != null)
                    {
						AddFieldRequired(autoPaymentParameters.ByInvoice.AutoPaymentFloorLimit, fields, field =>
                                                                                                         {
							                                                                                 (field as FieldMoney)?.SetCurrency(CurrenciesDictionary.RUB);
							                                                                             });
						AddField<FieldMoney>(document1.Amount, fields, field =>
														   {
														       field.Title = LocalizeStrings.Get("Пополнить телефон на сумму");
														       field.SetCurrency(CurrenciesDictionary.RUB);
														   });
                    }
                    else
                    {
				        return null;
                    }
                }

				// Added for every type, including one that matched no branch.
				AddFieldRequired(autoPaymentParameters.AutoPaymentName, fields, field => field.Title = LocalizeStrings.Get("Название автоплатежа"));
            }
            else
            {
				return null;
            }

		    return fields;
		}
	}
}
