/*
 * Builds the editable field list for an existing P2P auto-transfer. Initialization requests the
 * edit form by payment type and id. Two converters read the same EditP2PAutoTransferClaim shape,
 * one from initial data and one from a document, and emit fields in a fixed order: hidden
 * identifiers, the source account, a receiver block chosen by receiver subtype, the schedule
 * details and a ruble amount. Both return null when the receiver or the Always schedule block is
 * missing. They differ in how they show the receiver, the message and the frequency field.
 */
namespace Jaltario.Payments.Steps
{
    public class EditAutoTransferStep : BaseAutoTransferStep
    {
        protected override System.Threading.Tasks.Task<Jaltario.Payments.PaymentResponse> InternalInit()
        {
            return EribRequestManager.AutoPaymentPaymentInit(Params.PaymentType, InnerParam.Id);
        }
        protected override System.Collections.Generic.List<Jaltario.Payments.ViewModels.FieldViewModel> InitialDataToList(Jaltario.Payments.InitialData initData)
        {
            var data = initData.EditP2PAutoTransferClaim;
            // The guard returns null instead of a partial list when data, Receiver, AutoSubDetails
            // or Always is null. Later lines dereference Receiver and Always without checks.
            if (data?.Receiver == null || data.AutoSubDetails?.Always == null)
                return null;

            var fields = new System.Collections.Generic.List<Jaltario.Payments.ViewModels.FieldViewModel>();

            PayStep.AddField(data.Number, fields, field => field.Visible = false);
            // The receiver type stays hidden but is kept so that the amount field can add the
            // commission note when it equals "ph".
            var reciverType = PayStep.AddFieldRequired(data.Receiver.ReceiverType, fields, field => field.Visible = false);
            PayStep.AddFieldRequired<Jaltario.Payments.ViewModels.FieldResource>(data.FromResource, fields, field => field.Title = Jaltario.Common.Utils.LocalizeStrings.Get("Счет списания"));
            // The hidden subtype decides which receiver fields follow. It is compared to literal
            // strings, and any unmatched value adds no receiver field at all.
            var recieverSubType = PayStep.AddFieldRequired(data.Receiver.ReceiverSubType, fields, field => field.Visible = false);

            if (recieverSubType.Value == "severalCard")
            {
                // For severalCard the destination resource is shown and marked required.
                PayStep.AddFieldRequired(data.Receiver.ToResource, fields, f =>
                {
                    f.Title = Jaltario.Common.Utils.LocalizeStrings.Get("Счет зачисления");
                    f.Required = true;
                });
            }
            else if (recieverSubType.Value == "ourCard" || recieverSubType.Value == "ourPhone")
            {
                // Card and phone receivers share one combined field built from the subtype field.
                // The intermediate view model only passes its value through the callback, and only
                // fieldCardPhone is added to the list.
                var fieldCardPhone = new Jaltario.Payments.ViewModels.CustomFields.FieldAutoTransferCardPhone(recieverSubType);
                if (recieverSubType.Value == "ourCard")
                    PayStep.CreateFieldViewModel(data.Receiver.ExternalCardNumber, field => fieldCardPhone.SetCardNumber(field.Value));
                else if (recieverSubType.Value == "ourPhone")
                    PayStep.CreateFieldViewModel(data.Receiver.ExternalPhoneNumber, field => fieldCardPhone.SetPhoneNumber(field.Value));
                fields.Add(fieldCardPhone);

                // In this converter the receiver message, capped at 40 characters, appears only
                // for ourCard and ourPhone.
                PayStep.AddField<Jaltario.Payments.ViewModels.FieldString>(data.MessageToReceiver, fields, field => field.MaxLength = 40);
            }


            PayStep.AddField(data.AutoSubDetails.LongOfferStartDate, fields);
            // The auto-transfer name is capped at 50 characters; its type stays hidden.
            PayStep.AddField<Jaltario.Payments.ViewModels.FieldString>(data.AutoSubDetails.AutoSubName, fields, field => field.MaxLength = 50);
            PayStep.AddField(data.AutoSubDetails.AutoSubType, fields, field => field.Visible = false);

            PayStep.AddField(data.AutoSubDetails.Always.LongOfferEventType, fields,
                field => field.Title = "Периодичность исполнения автоперевода");
            PayStep.AddField(data.AutoSubDetails.Always.NextPayDate, fields,
                field => field.Title = "Дата ближайшего перевода");
            // The amount is always in rubles. For example, with receiver type "ph" the description
            // carries the 0-1% commission note, and for other types it is left unset.
            PayStep.AddField<Jaltario.Payments.ViewModels.FieldMoney>(data.AutoSubDetails.Always.SellAmount, fields,
                field =>
                {
                    field.Title = "Сумма перевода";
                    if(reciverType.Value == "ph")
                        field.Description = "Комиссия: 0-1% от суммы перевода. Точная сумма комиссии будет рассчитана и указана в SMS перед ближайшим переводом.";
                    field.SetCurrency(Jaltario.Common.Managers.CurrenciesDictionary.RUB);
                });

            // A button field of type InitialData closes the list, which happens only in the
            // initial-data converter.
            fields.Add(new Jaltario.Payments.ViewModels.CustomFields.FieldButton(Jaltario.Payments.ViewModels.CustomFields.FieldButtonType.InitialData));

            return fields;
        }

        protected override System.Collections.Generic.List<Jaltario.Payments.ViewModels.FieldViewModel> DocumentToList(Jaltario.Payments.Document document)
        {
            var data = document.EditP2PAutoTransferClaim;
            // The same null guard as the initial-data converter, for the same reason.
            if (data?.Receiver == null || data.AutoSubDetails?.Always == null)
                return null;

            var fields = new System.Collections.Generic.List<Jaltario.Payments.ViewModels.FieldViewModel>();

            PayStep.AddField(data.Number, fields, field => field.Visible = false);
            var reciverType = PayStep.AddFieldRequired(data.Receiver.ReceiverType, fields, field => field.Visible = false);
            PayStep.AddFieldRequired<Jaltario.Payments.ViewModels.FieldResource>(data.FromResource, fields, field => field.Title = Jaltario.Common.Utils.LocalizeStrings.Get("Счет списания"));
            var recieverSubType = PayStep.AddFieldRequired(data.Receiver.ReceiverSubType, fields, field => field.Visible = false);

            if (recieverSubType.Value == "severalCard")
            {
                PayStep.AddFieldRequired<Jaltario.Payments.ViewModels.FieldResource>(data.Receiver.ToResource, fields, field =>
                {
                    field.Title = Jaltario.Common.Utils.LocalizeStrings.Get("Счет зачисления");
                    field.Required = true;
                });
            }
            else if (recieverSubType.Value == "ourCard")
            {
                // The stored card number is read-only and displayed masked with '*' through
                // CardNumberHelper.Masked.
                PayStep.AddFieldRequired<Jaltario.Payments.ViewModels.FieldString>(data.Receiver.ExternalCardNumber, fields, field =>
                {
                    field.Editable = false;
                    field.DisplayValue = Jaltario.Common.Utils.CardNumberHelper.Masked(field.Value, maskedChar: '*');
                });
            }
            else if (recieverSubType.Value == "ourPhone")
            {
                // The phone receiver is shown read-only, with no masking.
                PayStep.AddFieldRequired(data.Receiver.ExternalPhoneNumber, fields, field => field.Editable = false);
            }

            // Unlike the initial-data converter, the message is added for every receiver subtype
            // here, including severalCard.
            PayStep.AddField<Jaltario.Payments.ViewModels.FieldString>(data.MessageToReceiver, fields, field => field.MaxLength = 40);

            PayStep.AddField(data.AutoSubDetails.LongOfferStartDate, fields);
            PayStep.AddField<Jaltario.Payments.ViewModels.FieldString>(data.AutoSubDetails.AutoSubName, fields, field => field.MaxLength = 50);
            PayStep.AddField(data.AutoSubDetails.AutoSubType, fields, field => field.Visible = false);

            PayStep.AddField(data.AutoSubDetails.Always.LongOfferEventType, fields,
                field =>
                {
                    field.Title = "Периодичность исполнения автоперевода";
                    // When the frequency field does not come back as a FieldList, it is hidden and
                    // a visible, non-editable string field with the same title is added. That
                    // field shows ConvertLongOfferEventType applied to the raw value.
                    if (!(field is Jaltario.Payments.ViewModels.FieldList))
                    {
                        field.Visible = false;
                        fields.Add(new Jaltario.Payments.ViewModels.FieldString()
                        {
                            Visible = true,
                            Editable = false,
                            Title = field.Title,
                            Value = ConvertLongOfferEventType(field.Value)
                        });
                    }
                });
            PayStep.AddField(data.AutoSubDetails.Always.NextPayDate, fields, field => field.Title = "Дата ближайшего перевода");
            // The amount follows the same rule as the initial-data converter: rubles, with the
            // commission note only for receiver type "ph".
            PayStep.AddField<Jaltario.Payments.ViewModels.FieldMoney>(data.AutoSubDetails.Always.SellAmount, fields, field =>
            {
                field.Title = "Сумма перевода";
                if (reciverType.Value == "ph")
                    field.Description = "Комиссия: 0-1% от суммы перевода. Точная сумма комиссии будет рассчитана и указана в SMS перед ближайшим переводом.";
                field.SetCurrency(Jaltario.Common.Managers.CurrenciesDictionary.RUB);
            });

            return fields;
        }
    }
}
