/*
 * Builds the field lists for creating an auto-transfer claim in two forms: between the user's own
 * accounts (Internal) and to an outside phone or card (Rur). InitialDataToList picks a builder by
 * InnerParam.Type. DocumentToList picks one by the hidden receiver-type value, "several" or "ph",
 * which matches what the initial-data builders set. NextPrepare stores the entered amount and
 * message in Params and InnerParam, and RurPaymentDocumentToList pre-selects them again on the
 * returned document. InnerParam.TransferType and TransferNumber are also refreshed from server
 * fields while the Rur lists are built, so later steps see the server's values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Payments.Params;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Common.Utils.Extentions;
using Jaltario.Api;
using Jaltario.Core.Session;
using static Jaltario.Payments.Steps.PayStep;

namespace Jaltario.Payments.Steps
{
    public class CreateAutoTransferStep : BaseAutoTransferStep
    {
        /// <summary>
        /// The button on this step's form is always the one that moves on to the payment step.
        /// </summary>
        protected override FieldButton NextButton
        {
            get { return new FieldButton(FieldButtonType.NextStepPayment); }
        }

        /// <summary>
        /// Takes the first FieldMoney and the first FieldP2PMessage among the submitted fields. A
        /// missing or empty value leaves the earlier stored amount or message as it was. It always
        /// returns true, so it never stops the step.
        /// </summary>
        protected override async Task<bool> NextPrepare(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields)
        {
            var NowFields = previousFields.FirstOrDefault(x => x is FieldMoney);
            var messageToReceiverField = previousFields.FirstOrDefault(x => x is FieldP2PMessage);

            if (!string.IsNullOrEmpty(NowFields?.Value))
            {
                Params.FieldPrepareParameters.PrepareAmount = NowFields.Value;
            }

            if (!string.IsNullOrEmpty(messageToReceiverField?.Value))
            {
                InnerParam.Message = messageToReceiverField?.Value;
            }

            return true;
        }

        /// <summary>
        /// A non-null InitialData means the previous response was the blank claim form, so the
        /// filled-in fields go to PaymentMakeLongOffer. Any other response is passed on to the base
        /// step.
        /// </summary>
        protected override Task<PaymentResponse> InternalNext(
            PaymentResponse previousResponse,
            IEnumerable<FieldViewModel> previousFields,
            Dictionary<string, string> dict)
        {
            if (previousResponse.InitialData != null)
            {
                return EribRequestManager.PaymentMakeLongOffer(dict);
            }
            return base.InternalNext(previousResponse, previousFields, dict);
        }

        /// <summary>
        /// Returns null when InnerParam.Type is neither Internal nor Rur, and each builder also
        /// returns null when the claim or its receiver is missing.
        /// </summary>
        protected override List<FieldViewModel> InitialDataToList(InitialData initData)
        {
            if (InnerParam.Type == PaymentFormType.Internal)
            {
                return InternalPaymentInitialDataToList(initData?.CreateP2PAutoTransferClaim);
            }
            if (InnerParam.Type == PaymentFormType.Rur)
            {
                return RurPaymentInitialDataToList(initData?.CreateP2PAutoTransferClaim);
            }
            return null;
        }

        /// <summary>
        /// Builds the form for a transfer between the user's own accounts: a source account and a
        /// target account linked to each other, then the hidden receiver type and subtype and the
        /// initial-data button.
        /// </summary>
        private List<FieldViewModel> InternalPaymentInitialDataToList(P2PAutoTransferClaimFields obj)
        {
            if (obj == null) return null;

            if (obj.Receiver == null) return null;

            var list = new List<FieldViewModel>();

            var fromResource = AddFieldRequired(obj.FromResource, list, (FieldResource field) => field.Title = LocalizeStrings.Get("Счет списания"));
            var toResource = AddFieldRequired(obj.Receiver.ToResource, list, (FieldResource field) =>
            {
                field.Title = LocalizeStrings.Get("Счет зачисления");
                field.Required = true;
            });

            // Each resource field gets the other as its ConnectedResource, in both directions.
            fromResource.ConnectedResource = toResource;
            toResource.ConnectedResource = fromResource;

            var fromResourceValue = fromResource.Value;
            var toResourceValue = toResource.Value;

            // Fills in whichever account is empty. If both are empty, both get defaults, target
            // first. If only one is empty, that one gets its default and the value read earlier is
            // written back to the other. If both are set, neither changes.
            if (string.IsNullOrEmpty(fromResourceValue))
            {
                if (string.IsNullOrEmpty(toResourceValue))
                {
                    toResource.SetDefaultValue();
                    fromResource.SetDefaultValue();
                }
                else
                {
                    fromResource.SetDefaultValue();
                    toResource.Value = toResourceValue;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(toResourceValue))
                {
                    toResource.SetDefaultValue();
                    fromResource.Value = fromResourceValue;
                }
            }

            // Equal values, with a single available account on each side, mean source and target
            // must be the same account. The message is shown and ConvertToListException stops the
            // form from being built.
            if (fromResource.Value == toResource.Value
                && fromResource.AvailableValues.Count == 1
                && toResource.AvailableValues.Count == 1)
            {
                StatusMessageService.SetDataToShow("Невозможно создать автоперевод между своими счетами, если у вас всего одна карта");
                throw new ConvertToListException("CreateAutoTransfer not possible create");
            }

            // The hidden value "several" is what DocumentToList later matches to send the document
            // to InternalPaymentDocumentToList.
            AddFieldRequired(obj.Receiver.ReceiverType, list, field =>
            {
                field.Visible = false;
                field.Value = "several";
            });

            AddFieldRequired(obj.Receiver.ReceiverSubType, list, field =>
            {
                field.Visible = false;
                field.Value = "severalCard";
            });

            list.Add(new FieldButton(FieldButtonType.InitialData));

            return list;
        }

        /// <summary>
        /// Builds the form for a transfer to an outside phone or card: a header, then amount,
        /// message, source account, the hidden receiver type "ph" and the initial-data button.
        /// </summary>
        private List<FieldViewModel> RurPaymentInitialDataToList(P2PAutoTransferClaimFields obj)
        {
            if (obj == null) return null;

            if (obj.Receiver == null) return null;

            var list = new List<FieldViewModel>();

            RurPaymentReceiverSubType subType;
            // The hidden subtype field is pre-selected with the current TransferType. If the value
            // it ends up with parses as a RurPaymentReceiverSubType, that value replaces
            // InnerParam.TransferType. If it fails to parse, the earlier type is kept.
            if (Enum.TryParse(AddFieldRequired(obj.Receiver.ReceiverSubType, list,
                field =>
                {
                    field.Visible = false;
                    field.SetPreSelectedValue(InnerParam.TransferType.ToServerString());
                }).Value, out subType))
            {
                InnerParam.TransferType = subType;
            }

            FieldViewModel transferNumber;
            // Phone reads ExternalPhoneNumber and Card reads ExternalCardNumber, each pre-selected
            // with the stored number. Any other subtype throws ConvertToListException.
            if (InnerParam.TransferType == RurPaymentReceiverSubType.Phone)
            {
                transferNumber = AddFieldRequired(obj.Receiver.ExternalPhoneNumber, list, field =>
                {
                    field.Visible = false;
                    field.SetPreSelectedValue(InnerParam.TransferNumber);
                });
            }
            else if (InnerParam.TransferType == RurPaymentReceiverSubType.Card)
            {
                transferNumber = AddFieldRequired(obj.Receiver.ExternalCardNumber, list, field =>
                {
                    field.Visible = false;
                    field.SetPreSelectedValue(InnerParam.TransferNumber);
                });
            }
            else
            {
                throw new ConvertToListException($"CreateAutoTransfer {nameof(InnerParam.TransferType)} not valid");
            }
            // The stored number is replaced with the field's value, so the header and later steps
            // use the number the server form ends up with.
            InnerParam.TransferNumber = transferNumber.Value;

            AddHeader(list, InnerParam.TransferType, InnerParam.TransferNumber);

            // The amount and message fields are created here rather than taken from the claim.
            // NextPrepare reads their entered values on the next step.
            list.Add(new FieldMoney
            {
                Title = LocalizeStrings.Get("Сумма"),
                Required = true,
                Editable = true,
                Visible = true,
            });

            // The message is limited to 40 characters, the same limit RurPaymentDocumentToList
            // sets on the returned message field.
            list.Add(new FieldP2PMessage
            {
                Editable = true,
                MaxLength = 40,
                Title = LocalizeStrings.Get("Сообщение получателю")
            });

            AddFieldRequired(obj.FromResource, list, (FieldResource field) => field.Title = LocalizeStrings.Get("Счет списания"));

            AddFieldRequired(obj.Receiver.ReceiverType, list, field =>
            {
                field.Visible = false;
                field.Value = "ph";
            });

            list.Add(new FieldButton(FieldButtonType.InitialData));

            return list;
        }

        /// <summary>
        /// Adds a card header or a contact header carrying the number. For any other subtype it
        /// adds nothing.
        /// </summary>
        protected virtual void AddHeader(List<FieldViewModel> list, RurPaymentReceiverSubType type, string number)
        {
            if (type == RurPaymentReceiverSubType.Card)
            {
                list.Add(new FieldP2PCardHeader() { Value = number });
            }
            else if (type == RurPaymentReceiverSubType.Phone)
            {
                list.Add(new FieldP2PContactHeader() { Value = number });
            }
        }

        /// <summary>
        /// Chooses the document builder from the receiver-type value in the document. Null is
        /// returned when the receiver or that field is missing, and for any other value.
        /// </summary>
        protected override List<FieldViewModel> DocumentToList(Document document)
        {
            var obj = document.CreateP2PAutoTransferClaim;

            if (obj?.Receiver == null) return null;

            var fieldTransferType = CreateFieldViewModel(obj.Receiver.ReceiverType);

            if (fieldTransferType == null) return null;

            if (fieldTransferType.Value == "ph")
            {
                return RurPaymentDocumentToList(obj);
            }
            if (fieldTransferType.Value == "several")
            {
                return InternalPaymentDocumentToList(obj);
            }
            return null;
        }

        /// <summary>
        /// Builds the read-back view of an own-accounts claim. It returns null unless both the
        /// receiver and AutoSubDetails.Always are present.
        /// </summary>
        private List<FieldViewModel> InternalPaymentDocumentToList(P2PAutoTransferClaimFields obj)
        {
            if (obj?.Receiver == null || obj?.AutoSubDetails?.Always == null) return null;

            var list = new List<FieldViewModel>();

            AddFieldRequired(obj.DocumentNumber, list, field => field.Visible = false);
            AddFieldRequired(obj.DocumentDate, list, field => field.Visible = false);
            AddFieldRequired(obj.FromResource, list, (FieldResource field) => field.Title = LocalizeStrings.Get("Счет списания"));
            AddFieldRequired(obj.Receiver.ToResource, list, (FieldResource field) => field.Title = LocalizeStrings.Get("Счет зачисления"));
            AddFieldRequired(obj.Receiver.ReceiverType, list, field => field.Visible = false);
            AddFieldRequired(obj.Receiver.ReceiverSubType, list, field => field.Visible = false);

            AddFieldRequired(obj.AutoSubDetails.LongOfferStartDate, list, field => field.Title = "Дата ближайшего перевода");
            AddField(obj.AutoSubDetails.UpdateDate, list);
            AddField(obj.AutoSubDetails.AutoSubName, list, (FieldString field) => field.MaxLength = 50);
            AddFieldRequired(obj.AutoSubDetails.AutoSubType, list, field => field.Visible = false);
            // When the frequency field is not a FieldList, a read-only FieldString is added from
            // inside this callback. It holds the converted text and copies the field's title and
            // visibility, which is why the original is hidden only after the copy is made.
            AddFieldRequired(obj.AutoSubDetails.Always.LongOfferEventType, list, field =>
            {
                field.Title = "Периодичность исполнения автоперевода";
                var fieldList = field as FieldList;

                if (fieldList != null)
                    return;

                list.Add(new FieldString
                {
                    Visible = field.Visible,
                    Editable = false,
                    Title = field.Title,
                    Value = ConvertLongOfferEventType(field.Value)

                });
                field.Visible = false;
            });

            AddField(obj.AutoSubDetails.Always.NextPayDate, list);
            AddFieldRequired(obj.AutoSubDetails.Always.SellAmount, list,
                (FieldMoney field) =>
                {
                    field.Title = "Сумма перевода";
                    // The amount on this claim is always shown in rubles.
                    field.SetCurrency(CurrenciesDictionary.RUB);
                });

            return list;
        }

        /// <summary>
        /// Builds the read-back view of a phone or card claim. It resolves the subtype and number
        /// the same way RurPaymentInitialDataToList does, but here the number only feeds the header
        /// and InnerParam.TransferNumber is not updated.
        /// </summary>
        private List<FieldViewModel> RurPaymentDocumentToList(P2PAutoTransferClaimFields obj)
        {
            if (obj?.Receiver == null || obj?.AutoSubDetails?.Always == null) return null;

            var list = new List<FieldViewModel>();

            AddFieldRequired(obj.DocumentNumber, list, field => field.Visible = false);
            AddFieldRequired(obj.DocumentDate, list, field => field.Visible = false);

            RurPaymentReceiverSubType subType;
            if (Enum.TryParse(AddFieldRequired(obj.Receiver.ReceiverSubType, list,
                field =>
                {
                    field.Visible = false;
                    field.SetPreSelectedValue(InnerParam.TransferType.ToServerString());
                }).Value, out subType))
            {
                InnerParam.TransferType = subType;
            }

            FieldViewModel transferNumber;
            if (InnerParam.TransferType == RurPaymentReceiverSubType.Phone)
            {
                transferNumber = AddFieldRequired(obj.Receiver.ExternalPhoneNumber, list, field =>
                {
                    field.Visible = false;
                    field.SetPreSelectedValue(InnerParam.TransferNumber);
                });
            }
            else if (InnerParam.TransferType == RurPaymentReceiverSubType.Card)
            {
                transferNumber = AddFieldRequired(obj.Receiver.ExternalCardNumber, list, field =>
                {
                    field.Visible = false;
                    field.SetPreSelectedValue(InnerParam.TransferNumber);
                });
            }
            else
            {
                throw new ConvertToListException($"CreateAutoTransfer {nameof(InnerParam.TransferType)} not valid");
            }
            AddHeader(list, InnerParam.TransferType, transferNumber.Value);

            AddFieldRequired(obj.FromResource, list, (FieldResource field) => field.Title = LocalizeStrings.Get("Счет списания"));

            AddFieldRequired(obj.Receiver.ReceiverType, list, field => field.Visible = false);

            // The message is pre-selected from InnerParam.Message, which NextPrepare stored from
            // the message the user entered.
            AddField(obj.MessageToReceiver, list, (FieldP2PMessage field) =>
            {
                field.MaxLength = 40;
                field.SetPreSelectedValue(InnerParam.Message);
            });

            AddFieldRequired(obj.AutoSubDetails.LongOfferStartDate, list, field => field.Title = "Дата ближайшего перевода");
            AddField(obj.AutoSubDetails.UpdateDate, list);
            AddField(obj.AutoSubDetails.AutoSubName, list, (FieldString field) => field.MaxLength = 50);
            AddFieldRequired(obj.AutoSubDetails.AutoSubType, list, field => field.Visible = false);
            // Same frequency handling as in InternalPaymentDocumentToList: a list field is left as
            // it is, and any other field type is replaced on screen by a read-only text copy.
            AddFieldRequired(obj.AutoSubDetails.Always.LongOfferEventType, list, field =>
            {
                field.Title = "Периодичность исполнения автоперевода";
                var fieldList = field as FieldList;

                if (fieldList != null)
                    return;

                list.Add(new FieldString
                {
                    Visible = field.Visible,
                    Editable = false,
                    Title = field.Title,
                    Value = ConvertLongOfferEventType(field.Value)

                });
                field.Visible = false;
            });

            AddField(obj.AutoSubDetails.Always.NextPayDate, list);
            // The amount is pre-selected from PrepareAmount, which NextPrepare stored. Unlike the
            // own-accounts view, this field also carries a commission notice.
            AddFieldRequired(obj.AutoSubDetails.Always.SellAmount, list,
                (FieldMoney field) =>
                {
                    field.Title = "Сумма перевода";
                    field.SetPreSelectedValue(Params.FieldPrepareParameters.PrepareAmount);
                    field.Description = LocalizeStrings.Get("Комиссия: 0-1% от суммы перевода. Точная сумма комиссии будет рассчитана и указана в SMS перед ближайшим переводом.");
                    field.SetCurrency(CurrenciesDictionary.RUB);
                });

            return list;
        }
    }
}
