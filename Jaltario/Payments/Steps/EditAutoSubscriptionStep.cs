/*
 * Builds the field lists for editing an auto-subscription, once from the server's initial data and
 * once from a saved document. The initial-data path throws ConvertToListException when a required
 * block is missing and adds both the fixed-amount and the invoice field sets. When the type is a
 * list, it also groups them under the type select field so that the set matching the current type
 * is shown. The document path instead returns null on any missing block and adds only the field
 * set named by the type value. Both paths add receiver, bank, debit account, payment details and
 * the subscription name in the same order.
 */
using System;
using System.Collections.Generic;
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps {
    public class EditAutoSubscriptionStep : BaseAutoPaymentStep {
        /// <summary>
        /// A null return means the initial data holds no edit-auto-subscription payload. A payload
        /// lacking Receiver, PaymentDetails, AutoSubDetails or Type is treated as malformed and
        /// throws instead.
        /// </summary>
        protected override List<FieldViewModel> InitialDataToList(InitialData initData) {
            EditAutoSubscriptionPaymentInitialData editAutoSubscriptionPayment = initData.EditAutoSubscriptionPayment;
            if (editAutoSubscriptionPayment == null) {
                return null;
            }
            
            var list = new List<FieldViewModel>();
            AddFieldRequired(editAutoSubscriptionPayment.Number, list);
            if (editAutoSubscriptionPayment.Receiver == null) {
                throw new ConvertToListException(string.Format("EditAutoSubscription {0} is null", "Receiver"));
            }
            
            AddField(editAutoSubscriptionPayment.Receiver.Name, list);
            AddField(editAutoSubscriptionPayment.Receiver.Service, list);
            AddField(editAutoSubscriptionPayment.Receiver.Inn, list);
            AddField(editAutoSubscriptionPayment.Receiver.Account, list);
            // Bank details are optional; when the block is absent, its three fields are left out.
            if (editAutoSubscriptionPayment.Receiver.Bank != null) {
                AddFieldRequired(editAutoSubscriptionPayment.Receiver.Bank.Name, list);
                AddFieldRequired(editAutoSubscriptionPayment.Receiver.Bank.Bic, list);
                AddField(editAutoSubscriptionPayment.Receiver.Bank.CorAccount, list);
            }
            
            AddFieldRequired(editAutoSubscriptionPayment.FromResource, list, field => { field.Title = LocalizeStrings.Get("Счет списания"); });
            if (editAutoSubscriptionPayment.PaymentDetails == null) {
                throw new ConvertToListException(string.Format("EditAutoSubscription {0} is null", "PaymentDetails"));
            }
            
            // External fields keep the server's order and sit between the debit account and the
            // operation code.
            if (editAutoSubscriptionPayment.PaymentDetails.ExternalFields != null) {
                foreach (Field externalField in editAutoSubscriptionPayment.PaymentDetails.ExternalFields) {
                    AddField(externalField, list);
                }
            }
            
            // The operation code is carried in the list but hidden from the user.
            AddField(editAutoSubscriptionPayment.PaymentDetails.OperationCode, list, field => { field.Visible = false; });
            AddField(editAutoSubscriptionPayment.PaymentDetails.PromoCode, list);
            if (editAutoSubscriptionPayment.AutoSubDetails == null) {
                throw new ConvertToListException(string.Format("EditAutoSubscription {0} is null", "AutoSubDetails"));
            }
            
            AutoSubParameters extenddata = editAutoSubscriptionPayment.AutoSubDetails;
            AddFieldRequired(extenddata.StartDate, list);
            AddField(extenddata.UpdateDate, list);
            // type is shared with the callbacks below. The Type field's callback fills it, and the
            // Always and Invoice callbacks read it to decide which group is shown, so the Type
            // call has to stay ahead of those blocks.
            string type = "";
            if (extenddata.Type == null) {
                throw new ConvertToListException(string.Format("EditAutoSubscription {0} is null", "Type"));
            }
            
            // selectType stays null unless Type is a list field. In that case SetDataToSelectField
            // does nothing, and the fixed-amount and invoice fields keep their own visibility.
            FieldAutoPaymentSelect selectType = null;
            if (extenddata.Type.Type.Value == FieldType.List) {
                // An empty current value defaults to the first available value: values ALWAYS and
                // INVOICE with no value give type ALWAYS. A list with no values throws, since
                // there is nothing to choose.
                selectType = AddFieldRequired<FieldAutoPaymentSelect>(extenddata.Type, list, field => {
                    field.Title = LocalizeStrings.Get("Тип");
                    if (field.AvailableValues.IsEmpty()) {
                        throw new ConvertToListException(string.Format("EditAutoSubscription {0} is empty", "AvailableValues"));
                    }
                    
                    type = field.Value;
                    if (string.IsNullOrEmpty(type)) {
                        field.Value = field.AvailableValues[0].Value;
                        type = field.Value;
                    }
                });
            }
            else {
                // A non-list Type is fixed for this edit. The raw field is hidden and not
                // editable, and a read-only string with its localized label is added for display.
                // An empty value throws because no field set could be chosen.
                AddFieldRequired(extenddata.Type, list, field => {
                    field.Editable = false;
                    field.Visible = false;
                    type = field.Value;
                    if (string.IsNullOrEmpty(type)) {
                        throw new ConvertToListException(string.Format("EditAutoSubscription {0} is empty", "type"));
                    }
                    
                    list.Add(new FieldString {
                        Visible = true,
                        Editable = false,
                        Title = field.Title,
                        Value = ConvertAutoSubscriptionType(field.Value)
                    });
                });
            }
            
            // Both field sets are added whenever present, each tagged with its group name. With
            // type ALWAYS, the three Always fields are visible and the three Invoice fields are
            // collapsed; with INVOICE it is the reverse.
            if (editAutoSubscriptionPayment.AutoSubDetails.Always != null) {
                AddFieldRequired(editAutoSubscriptionPayment.AutoSubDetails.Always.EventType, list, field => { SetDataToSelectField(selectType, field, "ALWAYS", type); });
                AddFieldRequired(editAutoSubscriptionPayment.AutoSubDetails.Always.NextPayDate, list, field => { SetDataToSelectField(selectType, field, "ALWAYS", type); });
                AddFieldRequired<FieldMoney>(editAutoSubscriptionPayment.AutoSubDetails.Always.Amount, list, field => {
                    // The amount is set to rubles before the field is grouped.
                    field.SetCurrency(CurrenciesDictionary.RUB);
                    SetDataToSelectField(selectType, field, "ALWAYS", type);
                });
            }
            
            if (editAutoSubscriptionPayment.AutoSubDetails.Invoice != null) {
                AddFieldRequired(editAutoSubscriptionPayment.AutoSubDetails.Invoice.EventType, list, field => { SetDataToSelectField(selectType, field, "INVOICE", type); });
                AddFieldRequired(editAutoSubscriptionPayment.AutoSubDetails.Invoice.StartDate, list, field => { SetDataToSelectField(selectType, field, "INVOICE", type); });
                AddFieldRequired<FieldMoney>(editAutoSubscriptionPayment.AutoSubDetails.Invoice.Amount, list, field => {
                    field.SetCurrency(CurrenciesDictionary.RUB);
                    SetDataToSelectField(selectType, field, "INVOICE", type);
                });
            }
            
            AddFieldRequired(editAutoSubscriptionPayment.AutoSubDetails.Name, list);
            // The closing button marks this as the initial-data list; the document path adds no
            // button.
            list.Add(new FieldButton(FieldButtonType.InitialData));
            return list;
        }

        /// <summary>
        /// Unlike InitialDataToList, this does not throw for missing blocks. It returns null when
        /// Receiver, PaymentDetails, AutoSubDetails, a usable type value or the block for the
        /// chosen type is missing.
        /// </summary>
        protected override List<FieldViewModel> DocumentToList(Document document) {
            EditAutoSubscriptionDocument editAutoSubscription = document.EditAutoSubscriptionDocument;
            if (editAutoSubscription == null) {
                return null;
            }
            
            var list = new List<FieldViewModel>();
            if (editAutoSubscription.Receiver != null) {
                AddField(editAutoSubscription.Receiver.Name, list);
                AddField(editAutoSubscription.Receiver.Service, list);
                AddField(editAutoSubscription.Receiver.Inn, list);
                AddField(editAutoSubscription.Receiver.Account, list);
                if (editAutoSubscription.Receiver.Bank != null) {
                    AddFieldRequired(editAutoSubscription.Receiver.Bank.Name, list);
                    AddFieldRequired(editAutoSubscription.Receiver.Bank.Bic, list);
                    AddField(editAutoSubscription.Receiver.Bank.CorAccount, list);
                }
            }
            else {
                return null;
            }
            
            // In the document view the debit account is read-only.
            AddFieldRequired(editAutoSubscription.FromResource, list, field => {
                field.Editable = false;
                field.Title = LocalizeStrings.Get("Счет списания");
            });
            if (editAutoSubscription.PaymentDetails != null) {
                if (editAutoSubscription.PaymentDetails.ExternalFields != null) {
                    foreach (Field externalField in editAutoSubscription.PaymentDetails.ExternalFields) {
                        AddField(externalField, list);
                    }
                }
                
                AddField(editAutoSubscription.PaymentDetails.OperationCode, list, field => { field.Visible = false; });
                AddField(editAutoSubscription.PaymentDetails.PromoCode, list);
            }
            else {
                return null;
            }
            
            var extenddata = editAutoSubscription.AutoSubDetails;
            if (extenddata != null) {
                AddFieldRequired(extenddata.StartDate, list);
                AddField(extenddata.UpdateDate, list);
                // The raw Type field is hidden and a read-only string with its localized label is
                // added beside it. The returned field is kept so the type value can be read
                // afterwards.
                FieldViewModel type = AddFieldRequired(extenddata.Type, list, field => {
                    field.Visible = false;
                    AddField(new FieldString {
                        Visible = true,
                        Editable = false,
                        Title = field.Title,
                        Value = ConvertAutoSubscriptionType(field.Value)
                    }, list);
                });
                
                // An empty type falls back to the first available value of a list field: values
                // INVOICE then ALWAYS give INVOICE. A non-list field, or a null or empty value
                // list, yields null.
                string typeName = type.Value;
                if (string.IsNullOrEmpty(typeName)) {
                    var fieldList = type as FieldList;
                    if (fieldList == null || !(fieldList.AvailableValues?.Count > 0)) {
                        return null;
                    }
                    
                    fieldList.Value = fieldList.AvailableValues[0].Value;
                    typeName = fieldList.AvailableValues[0].Value;
                }
                
                // Only the field set named by the type is added. A value other than ALWAYS or
                // INVOICE adds neither set but still adds the name, and a named set whose block is
                // missing makes the whole result null.
                if (typeName == "ALWAYS") {
                    if (extenddata.Always != null) {
                        AddFieldRequired(extenddata.Always.EventType, list);
                        AddFieldRequired(extenddata.Always.NextPayDate, list);
                        AddFieldRequired<FieldMoney>(extenddata.Always.Amount, list, field => { field.SetCurrency(CurrenciesDictionary.RUB); });
                    }
                    else {
                        return null;
                    }
                }
                
                if (typeName == "INVOICE") {
                    if (extenddata.Invoice != null) {
                        AddFieldRequired(extenddata.Invoice.EventType, list);
                        AddFieldRequired(extenddata.Invoice.StartDate, list);
                        AddFieldRequired<FieldMoney>(extenddata.Invoice.Amount, list, field => { field.SetCurrency(CurrenciesDictionary.RUB); });
                    }
                    else {
                        return null;
                    }
                }
                
                // The subscription name closes the list, after whichever field set was added.
                AddFieldRequired(extenddata.Name, list);
            }
            else {
                return null;
            }

            return list;
        }
    }
}
