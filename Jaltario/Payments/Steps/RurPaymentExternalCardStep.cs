/*
 * Builds the field list for a rouble transfer to an external Visa or MasterCard card. InternalInit
 * infers the card subtype from the number's first digit. InitialDataToList then uses that subtype
 * to pick the card field container, and falls back on the container's stored number when none was
 * entered. After the amount and source account fields, it appends hidden fields carrying the
 * subtype, flags and either the plain or the RSA-encrypted card number, and ends with the
 * initial-data button.
 */
using System;
using System.Threading.Tasks;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Перевод на внешнюю карту
    /// </summary>
    public class RurPaymentExternalCardStep : RurPaymentStep
    {
        /// <summary>
        /// Инициализация
        /// </summary>
        protected override Task<PaymentResponse> InternalInit()
        {
            // Only the first digit is checked: a number starting with 4 becomes Visa and one
            // starting with 5 becomes MasterCard. Any other leading digit leaves Type unchanged,
            // and InitialDataToList accepts only these two subtypes.
            if (InnerParam.Number.StartsWith("4"))
            {
                InnerParam.Type = RurPaymentReceiverSubType.VisaCardExternalCard;
            }
            else if (InnerParam.Number.StartsWith("5"))
            {
                InnerParam.Type = RurPaymentReceiverSubType.MasterCardExternalCard;
            }

            // The subtype is assigned before the base initialisation runs, so anything the base
            // step reads from Type already holds the card-specific value.
            return base.InternalInit();
        }

        /// <summary>
        /// Данные по шагу платежа
        /// </summary>
        protected override System.Collections.Generic.List<FieldViewModel> InitialDataToList(InitialData initData)
        {
            var list = base.InitialDataToList(initData);

            var cards = initData.RurPayment;


            // The currency is forced to roubles here whatever it held before, so the
            // IsErrorCurrency and BuyAmountCurrency fields below are both derived from RUB.
            InnerParam.BuyAmountCurrency = CurrenciesDictionary.RUB;

            OurCard ourCard;
            switch (InnerParam.Type)
            {
                case RurPaymentReceiverSubType.MasterCardExternalCard:
                    ourCard = cards.CardFields.MasterCardExternalCard;
                    break;
                case RurPaymentReceiverSubType.VisaCardExternalCard:
                    ourCard = cards.CardFields.VisaCardExternalCard;
                    break;
                default:
                    // Any other subtype, such as one that InternalInit left untouched, ends the
                    // step with an exception.
                    throw new ArgumentOutOfRangeException("Type");
            }

            if (ourCard == null)
            {
                // A missing container for the chosen card kind returns null instead of a partial
                // list, which drops the base fields as well.
                return null;
            }

            if (String.IsNullOrEmpty(InnerParam.Number))
            {
                InnerParam.Number = ourCard.ExternalNumber?.SingleTypeValue?.Value;
            }

            // The header shows the entered or stored number, or else the masked PAN; for example,
            // with no number anywhere the header shows the container's masked value.
            var number = String.IsNullOrEmpty(InnerParam.Number) ? ourCard.MaskedPAN?.SingleTypeValue?.Value : InnerParam.Number;

            list.Add(new FieldP2PCardHeader { ReceiverCardType = InnerParam.Type, Value = number });

            var buyAmount = AddFieldRequired<FieldMoney>(cards.BuyAmount, list,
                field =>
                {
                    field.Visible = false;
                    field.SetCurrency(CurrenciesDictionary.RUB);
                });

            var sellAmount = AddFieldRequired<FieldMoney>(cards.SellAmount, list,
                field =>
                {
                    field.Visible = false;
                    field.SetCurrency(CurrenciesDictionary.RUB);
                });
            
            // Exactness is pinned to the destination amount. Both money fields stay hidden and
            // reach the user only through the combined field below.
            var exactAmount = AddFieldRequired(cards.ExactAmount, list, field => field.Value = ExactAmountType.DestinationFieldExact.ToString());

            var fieldBuyAmount = new FieldExternalCardBuySellAmount
            {
                Required = true,
                Title = LocalizeStrings.Get("Сумма"),
                BuyAmount = buyAmount,
                SellAmount = sellAmount,
                ExactAmount = exactAmount
            };
            
            // The currency is looked up again by symbol or ISO code so the combined field uses the
            // dictionary entry. Prepare runs only after all three inner fields and the currency
            // are set.
            fieldBuyAmount.SetCurrency(CurrenciesDictionary.GetByIsoCode(InnerParam.BuyAmountCurrency.SymbolOrIsoCode));
            fieldBuyAmount.Prepare();

            list.Add(fieldBuyAmount);

            AddFieldRequired<FieldResource>(cards.CardFields.FromResource, list,
                field =>
                {
                    field.Title = LocalizeStrings.Get("Счет списания");
                    field.SetPreSelectedValue(BaseFieldsParams.PreSelectedFromResource);
                });

            var rsaPublicKey = AddField(cards.PublicKey, list,
                field => { field.Visible = false; });
            
            // Without a public key value, the number is sent in plain form through the hidden
            // external number field. With a key, it is RSA-encrypted and sent alongside a copy
            // masked with '*'.
            if (string.IsNullOrEmpty(rsaPublicKey?.Value))
            {
                AddField(ourCard.ExternalNumber, list,
                    field =>
                    {
                        field.Visible = false;
                        field.SetPreSelectedValue(InnerParam.Number);
                    });
            }
            else
            {
                AddField(ourCard.EncriptedPAN, list,
                    field =>
                    {
                        field.Visible = false;
                        field.SetPreSelectedValue(CryptoHelper.RsaEncrypt(InnerParam.Number, rsaPublicKey.Value));
                    });


                AddField(ourCard.MaskedPAN, list,
                    field =>
                    {
                        field.Visible = false;
                        field.SetPreSelectedValue(CardNumberHelper.Masked(InnerParam.Number, '*'));
                    });
            }


            AddFieldRequired(cards.ReceiverSubType, list,
                field =>
                {
                    field.Visible = false;
                    field.SetPreSelectedValue(InnerParam.Type.ToServerString());
                });

            AddFieldRequired(cards.IsCardTransfer, list,
                field => { field.Value = true.ToLowerString(); });

            AddFieldRequired(cards.IsErrorCurrency, list,
                field => { field.Value = string.IsNullOrEmpty(InnerParam.BuyAmountCurrency.Code).ToLowerString(); });

            AddFieldRequired(cards.BuyAmountCurrency, list,
                field => { field.Value = InnerParam.BuyAmountCurrency.Code; });

            // The button is appended last so it follows every data field.
            list.Add(new FieldButton(FieldButtonType.InitialData));

            return list;
        }

        /// <summary>
        /// Тип
        /// </summary>
        protected override RurPaymentReceiverSubType SubType
        {
            get { return RurPaymentReceiverSubType.ExternalCard; }
        }
    }
}
