/*
 * Builds the field lists for changing the state of an auto-subscription, from initial data and
 * from a saved document. The type is not offered as a choice here. Its raw field is hidden, a
 * read-only label is shown, and only the field set for that type is added. The initial-data path
 * throws ConvertToListException on missing required blocks, while the document path returns null.
 */
using System.Collections.Generic;
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps {
    public class EditStateAutoSubscriptionStep : BaseAutoPaymentStep {
        /// <summary>
        /// Returns null when no payload is present. Receiver, PaymentDetails and AutoSubDetails are
        /// required and throw when missing.
        /// </summary>
        protected override List<FieldViewModel> InitialDataToList(InitialData initData) {
            CloseAutoSubscriptionPaymentInitialData closeAutoSubscriptionPayment = initData.EditStateAutoSubscriptionPayment;
            if (closeAutoSubscriptionPayment == null) {
                return null;
            }
            
            var list = new List<FieldViewModel>();
            if (closeAutoSubscriptionPayment.Receiver == null) {
                throw new ConvertToListException(string.Format("EditStateAutoSubscription {0} in null", "Receiver"));
            }
            
            AddField(closeAutoSubscriptionPayment.Receiver.Name, list);
            AddField(closeAutoSubscriptionPayment.Receiver.Service, list);
            AddField(closeAutoSubscriptionPayment.Receiver.Inn, list);
            AddField(closeAutoSubscriptionPayment.Receiver.Account, list);
            // Bank details are optional and are omitted as a block when absent.
            if (closeAutoSubscriptionPayment.Receiver.Bank != null) {
                AddFieldRequired(closeAutoSubscriptionPayment.Receiver.Bank.Name, list);
                AddFieldRequired(closeAutoSubscriptionPayment.Receiver.Bank.Bic, list);
                AddField(closeAutoSubscriptionPayment.Receiver.Bank.CorAccount, list);
            }
            
            // The debit account is shown read-only with a localized title.
            AddFieldRequired(closeAutoSubscriptionPayment.FromResource, list, field => {
                field.Editable = false;
                field.Title = LocalizeStrings.Get("Счет списания");
            });
            if (closeAutoSubscriptionPayment.PaymentDetails == null) {
                throw new ConvertToListException(string.Format("EditStateAutoSubscription {0} in null", "PaymentDetails"));
            }
            
            // External fields keep the server's order and come right after the debit account.
            if (closeAutoSubscriptionPayment.PaymentDetails.ExternalFields != null) {
                foreach (Field externalField in closeAutoSubscriptionPayment.PaymentDetails.ExternalFields) {
                    AddField(externalField, list);
                }
            }
            
            // The operation code stays in the list but is hidden.
            AddField(closeAutoSubscriptionPayment.PaymentDetails.OperationCode, list, field => { field.Visible = false; });
            AddField(closeAutoSubscriptionPayment.PaymentDetails.PromoCode, list);
            if (closeAutoSubscriptionPayment.AutoSubDetails == null) {
                throw new ConvertToListException(string.Format("EditStateAutoSubscription {0} in null", "AutoSubDetails"));
            }
            
            AddFieldRequired(closeAutoSubscriptionPayment.AutoSubDetails.StartDate, list);
            AddField(closeAutoSubscriptionPayment.AutoSubDetails.UpdateDate, list);
            // type is filled by the Type callback and read by the branch below, which chooses the
            // field set to add. A value other than ALWAYS or INVOICE leaves both sets out.
            string type = "";
            AddFieldRequired(closeAutoSubscriptionPayment.AutoSubDetails.Type, list, autoSubDetails => {
                autoSubDetails.Visible = false;
                type = autoSubDetails.Value;
                // An empty value must come from a list field with at least one value, and it
                // defaults to the first one: values INVOICE and ALWAYS give INVOICE. A non-list
                // field or an empty list throws.
                if (string.IsNullOrEmpty(type)) {
                    var autoSubDetailsList = autoSubDetails as FieldList;
                    if (autoSubDetailsList == null) {
                        throw new ConvertToListException(string.Format("EditStateAutoSubscription {0} not list", "autoSubDetails"));
                    }
                    
                    if (autoSubDetailsList.AvailableValues.IsEmpty()) {
                        throw new ConvertToListException(string.Format("EditStateAutoSubscription {0} in empty", "AvailableValues"));
                    }
                    
                    autoSubDetailsList.Value = autoSubDetailsList.AvailableValues[0].Value;
                    type = autoSubDetailsList.Value;
                }
                
                // The label is built after any defaulting, so it shows the chosen type.
                // ConvertAutoSubscriptionType returns an unknown code as it is.
                list.Add(new FieldString {
                    Visible = true,
                    Editable = false,
                    Title = autoSubDetails.Title,
                    Value = ConvertAutoSubscriptionType(autoSubDetails.Value)
                });
            });
            
            // Only the matching set is added, and a missing block for the chosen type throws
            // rather than silently leaving the set out.
            if (type == "ALWAYS") {
                if (closeAutoSubscriptionPayment.AutoSubDetails.Always == null) {
                    throw new ConvertToListException(string.Format("EditStateAutoSubscription {0} in null", "Always"));
                }
                
                AddFieldRequired(closeAutoSubscriptionPayment.AutoSubDetails.Always.EventType, list);
                AddFieldRequired(closeAutoSubscriptionPayment.AutoSubDetails.Always.NextPayDate, list);
                // The amount is set to rubles regardless of the server data.
                AddFieldRequired<FieldMoney>(closeAutoSubscriptionPayment.AutoSubDetails.Always.Amount, list, field => { field.SetCurrency(CurrenciesDictionary.RUB); });
            }
            else if (type == "INVOICE") {
                if (closeAutoSubscriptionPayment.AutoSubDetails.Invoice == null) {
                    throw new ConvertToListException(string.Format("EditStateAutoSubscription {0} in null", "Invoice"));
                }
                
                AddFieldRequired(closeAutoSubscriptionPayment.AutoSubDetails.Invoice.EventType, list);
                AddFieldRequired(closeAutoSubscriptionPayment.AutoSubDetails.Invoice.StartDate, list);
                AddFieldRequired<FieldMoney>(closeAutoSubscriptionPayment.AutoSubDetails.Invoice.Amount, list, field => { field.SetCurrency(CurrenciesDictionary.RUB); });
            }
            
            AddFieldRequired(closeAutoSubscriptionPayment.AutoSubDetails.Name, list);
            // The closing button is added only on the initial-data path.
            list.Add(new FieldButton(FieldButtonType.InitialData));
            return list;
        }

        /// <summary>
        /// Returns null when the payload, Receiver, PaymentDetails, AutoSubDetails, a usable type
        /// value or the block for the chosen type is missing.
        /// </summary>
        protected override List<FieldViewModel> DocumentToList(Document document) {
            CloseAutoSubscriptionDocument closeAutoSubscription = document.EditStateAutoSubscriptionDocument;
            if (closeAutoSubscription == null) {
                return null;
            }
            
            var list = new List<FieldViewModel>();
            if (closeAutoSubscription.Receiver != null) {
                AddField(closeAutoSubscription.Receiver.Name, list);
                AddField(closeAutoSubscription.Receiver.Service, list);
                AddField(closeAutoSubscription.Receiver.Inn, list);
                AddField(closeAutoSubscription.Receiver.Account, list);
                if (closeAutoSubscription.Receiver.Bank != null) {
                    AddFieldRequired(closeAutoSubscription.Receiver.Bank.Name, list);
                    AddFieldRequired(closeAutoSubscription.Receiver.Bank.Bic, list);
                    AddField(closeAutoSubscription.Receiver.Bank.CorAccount, list);
                }
            }
            else {
                return null;
            }

            // Here the debit account goes through AddField rather than AddFieldRequired and is
            // read-only.
            AddField(closeAutoSubscription.FromResource, list, field => {
                field.Editable = false;
                field.Title = LocalizeStrings.Get("Счет списания");
            });
            if (closeAutoSubscription.PaymentDetails != null) {
                if (closeAutoSubscription.PaymentDetails.ExternalFields != null) {
                    foreach (Field externalField in closeAutoSubscription.PaymentDetails.ExternalFields) {
                        AddField(externalField, list);
                    }
                }
                
                AddField(closeAutoSubscription.PaymentDetails.OperationCode, list, field => { field.Visible = false; });
                AddField(closeAutoSubscription.PaymentDetails.PromoCode, list);
            }
            else {
                return null;
            }
            
            if (closeAutoSubscription.AutoSubDetails != null) {
                AddFieldRequired(closeAutoSubscription.AutoSubDetails.StartDate, list);
                AddField(closeAutoSubscription.AutoSubDetails.UpdateDate, list);
                // The Type field is hidden behind a read-only label, and the label is built from
                // the value as received. The returned field is kept to read the type afterwards.
                FieldViewModel type = AddFieldRequired(closeAutoSubscription.AutoSubDetails.Type, list, field => {
                    field.Visible = false;
                    AddField(new FieldString {
                        Visible = true,
                        Editable = false,
                        Title = field.Title,
                        Value = ConvertAutoSubscriptionType(field.Value)
                    }, list);
                });
                
                // An empty type falls back to the first available value of a list field: values
                // ALWAYS then INVOICE give ALWAYS. A non-list field, or a null or empty value
                // list, yields null.
                string typeName = type.Value;
                if (string.IsNullOrEmpty(typeName)) {
                    var autoSubDetailsList = type as FieldList;
                    if (autoSubDetailsList == null || !(autoSubDetailsList.AvailableValues?.Count > 0)) {
                        return null;
                    }
                    
                    autoSubDetailsList.Value = autoSubDetailsList.AvailableValues[0].Value;
                    typeName = autoSubDetailsList.AvailableValues[0].Value;
                }
                
                // ALWAYS adds event type, next pay date and amount, while INVOICE adds event type,
                // start date and amount. Other values add neither set, and a named set with a
                // missing block returns null.
                if (typeName == "ALWAYS") {
                    if (closeAutoSubscription.AutoSubDetails.Always != null) {
                        AddFieldRequired(closeAutoSubscription.AutoSubDetails.Always.EventType, list);
                        AddFieldRequired(closeAutoSubscription.AutoSubDetails.Always.NextPayDate, list);
                        AddFieldRequired<FieldMoney>(closeAutoSubscription.AutoSubDetails.Always.Amount, list, field => { field.SetCurrency(CurrenciesDictionary.RUB); });
                    }
                    else {
                        return null;
                    }
                }
                
                if (typeName == "INVOICE") {
                    if (closeAutoSubscription.AutoSubDetails.Invoice != null) {
                        AddFieldRequired(closeAutoSubscription.AutoSubDetails.Invoice.EventType, list);
                        AddFieldRequired(closeAutoSubscription.AutoSubDetails.Invoice.StartDate, list);
                        AddFieldRequired<FieldMoney>(closeAutoSubscription.AutoSubDetails.Invoice.Amount, list, field => { field.SetCurrency(CurrenciesDictionary.RUB); });
                    }
                    else {
                        return null;
                    }
                }
                
                // The subscription name closes the list, after whichever set was added.
                AddFieldRequired(closeAutoSubscription.AutoSubDetails.Name, list);
            }
            else {
                return null;
            }
            
            return list;
        }
    }
}
