/*
 * Base container for a pair of money fields, BuyAmount and SellAmount, with ExactAmount recording
 * which one is authoritative. Prepare derives the container's editability and starting value from
 * those fields, so they must be assigned first. SetResourse stores the chosen resource, which then
 * decides which side is validated.
 */
using System.Collections.Generic;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Payments.Services;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    /// <summary>
    /// Контейнер для полей BuyAmount и SellAmount
    /// </summary>
    public class FieldBuySellAmount : FieldMoneyWithCalculator
    {
        protected ResourceValueItemViewModel SelectedResourse;

        public FieldMoney BuyAmount;
        public FieldMoney SellAmount;
        public FieldViewModel ExactAmount;
        public FieldViewModel BuyAmountCurrency;
        
        public FieldBuySellAmount()
        {
            Visible = true;
            Editable = true;
        }

        public virtual void Prepare()
        {
            // The container can be edited when either side can.
            Editable = BuyAmount.Editable || SellAmount.Editable;

            //Выставляем изначальное значение контейнеру
            if (!string.IsNullOrEmpty(ExactAmount.Value))
            {
                // ExactAmount picks the source: destination-exact takes BuyAmount and
                // charge-off-exact takes SellAmount. Any other or empty ExactAmount leaves Value
                // unchanged.
                if (ExactAmount.Value == ExactAmountType.DestinationFieldExact.ToString())
                    Value = BuyAmount.Value ?? string.Empty;
                else if (ExactAmount.Value == ExactAmountType.ChargeOffFieldExact.ToString())
                    Value = SellAmount.Value ?? string.Empty;
            }
        }

        public virtual void SetResourse(ResourceValueItemViewModel resourceItem)
        {
            SelectedResourse = resourceItem;
        }
        
        /// <summary>
        /// Валидация полей
        /// </summary>
        /// <returns>Возвращает список сообщений статуса валидации полей</returns>
        protected override List<IStatusMessage> InternalValidate(bool ignorFlags)
        {
            var resultMsgs = new List<IStatusMessage>();
            // With no resource selected, nothing is validated and the field passes.
            if (SelectedResourse == null) return resultMsgs;

            // Both sides are given the container's title before one of them is validated.
            BuyAmount.Title = SellAmount.Title = Title;

            if (SelectedResourse.Product is Card)
                resultMsgs.AddRange(BuyAmount.Validate(true));
            else
                resultMsgs.AddRange(SellAmount.Validate(true));

            return resultMsgs;
        }
    }
}
