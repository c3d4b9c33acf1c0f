/*
 * Builds the field list for a transfer to the user's own card or to a phone contact. GetOurItem
 * maps the receiver subtype to its field container. InitialDataToList fills a missing number from
 * that container and defaults the currency to roubles, then adds the header, amount, message,
 * source account and hidden flags. AddHeader and InitialDataToListInnerStep are virtual hooks
 * placed inside that sequence, so subclasses can change the header and the hidden subtype and
 * number fields without touching the rest.
 */
using System;
using System.Collections.Generic;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    ///     Перевод своему(им) по карте или по телефону
    /// </summary>
    public class RurPaymentOurCardStep : RurPaymentStep
    {
        /// <summary>
        ///     Данные по шагу платежа
        /// </summary>
        protected override List<FieldViewModel> InitialDataToList(InitialData initData)
        {
            var list = base.InitialDataToList(initData);
            
            var cards = initData.RurPayment;
            
            // This throws for any subtype other than OurCard, Card or Phone, before any field has
            // been added.
            var item = GetOurItem(cards.CardFields, InnerParam.Type);

            if (String.IsNullOrEmpty(InnerParam.Number))
            {
                InnerParam.Number = item.ExternalNumber?.SingleTypeValue?.Value;
            }

            // Only a null currency or one with an empty code is replaced; a currency that was
            // already chosen is kept.
            if (String.IsNullOrEmpty(InnerParam.BuyAmountCurrency?.Code))
            {
                InnerParam.BuyAmountCurrency = CurrenciesDictionary.RUB;
            }

            AddHeader(list);
            
            var sellAmount = AddFieldRequired<FieldMoneyWithCalculator>(cards.SellAmount, list,
                field =>
                {
                    field.Title = LocalizeStrings.Get("Сумма");
                });

            AddField<FieldP2PMessage>(item.MessageToReceiver, list);

            AddFieldRequired<FieldResource>(cards.CardFields.FromResource, list,
                field =>
                {
                    field.Title = LocalizeStrings.Get("Счет списания");
                    field.SetPreSelectedValue(BaseFieldsParams.PreSelectedFromResource);
                    // The source account field is added after the amount field so that its change
                    // listener can update the amount's currency when the user picks another
                    // account.
                    field.ResourceChangedListener = sellAmount.SetResourceCurrency;
                });

            AddFieldRequired(cards.ExactAmount, list,
                field =>
                {
                    field.Visible = false;
                    // Here the charged amount is the exact one, unlike the external card step,
                    // where the destination amount is exact.
                    field.SetPreSelectedValue(ExactAmountType.ChargeOffFieldExact.ToString());
                });
            
            // Subclass fields are inserted between the visible fields and the trailing hidden
            // flags and button.
            list.AddRange(InitialDataToListInnerStep(initData, Params, item));

            AddFieldRequired(cards.IsCardTransfer, list,
                field =>
                {
                    field.Visible = false;
                    field.Value = true.ToLowerString();
                });

            AddFieldRequired(cards.IsErrorCurrency, list,
                field =>
                {
                    field.Visible = false;
                    // Always "false": this path never raises the currency error flag.
                    field.Value = false.ToLowerString();
                });

            AddFieldRequired(cards.BuyAmountCurrency, list,
                field =>
                {
                    field.Visible = false;
                    field.SetPreSelectedValue(InnerParam.BuyAmountCurrency?.Code);
                    
                });

            list.Add(new FieldButton(FieldButtonType.InitialData));

            return list;
        }

        /// <summary>
        /// Добавление хедера к полям
        /// </summary>
        /// <param name="list">Список полей</param>
        protected virtual void AddHeader(List<FieldViewModel> list)
        {
            // Only the OurCard subtype gets the card header; Card and Phone both get the contact
            // header.
            if (InnerParam.Type == RurPaymentReceiverSubType.OurCard)
                list.Add(new FieldP2PCardHeader { Value = InnerParam.Number });
            else
                list.Add(new FieldP2PContactHeader { Value = InnerParam.Number });
        }

        /// <summary>
        /// Доп. поля
        /// </summary>
        protected virtual List<FieldViewModel> InitialDataToListInnerStep(InitialData initData, PayParameters param, IOurItem ourItem)
        {
            var list = new List<FieldViewModel>();
            AddFieldRequired(initData.RurPayment.ReceiverSubType, list,
                field =>
                {
                    field.Visible = false;
                    field.SetPreSelectedValue(InnerParam.Type.ToServerString());
                });

            AddFieldRequired<FieldString>(ourItem.ExternalNumber, list,
                field =>
                {
                    field.Visible = false;
                    // The value sent is InnerParam.Number, which InitialDataToList has already
                    // filled from the container when nothing was entered.
                    field.SetPreSelectedValue(InnerParam.Number);
                });
            return list;
        }

        /// <summary>
        /// Получить поля-контейнеры 
        /// </summary>
        /// <param name="cardFields">лист контейнеров с полями</param>
        /// <param name="type">тип перевода</param>
        protected IOurItem GetOurItem(CardFields cardFields, RurPaymentReceiverSubType type)
        {
            switch (type)
            {
                case RurPaymentReceiverSubType.OurCard:
                case RurPaymentReceiverSubType.Card:
                    return cardFields.OurCard;
                case RurPaymentReceiverSubType.Phone:
                    return cardFields.OurPhone;
                default:
                    // The message names the concrete step class, so a subclass that reaches an
                    // unsupported subtype can be identified.
                    throw new ArgumentOutOfRangeException("type", type, string.Format("not valid Step for subType: {0}", GetType().Name));
            }
        }

        /// <summary>
        /// Тип перевода
        /// </summary>
        protected override RurPaymentReceiverSubType SubType
        {
            // Returns CardByLinkedData rather than OurCard or Phone; the actual receiver kind used
            // by the methods above comes from InnerParam.Type.
            get { return RurPaymentReceiverSubType.CardByLinkedData; }
        }
    }
}
