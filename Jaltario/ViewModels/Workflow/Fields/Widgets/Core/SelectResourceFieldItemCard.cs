/*
 * Select item for a payment card. Beyond the common values it reads a credit flag, the payment
 * system and the masked card number as Number, and it picks an icon from the payment system.
 */
using Jaltario.Common.Utils;
using Jaltario.Workflow;
using System;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Core
{
    public class SelectResourceFieldItemCard : SelectResourceFieldItemBase
    {
        #region Properties
        public override SelectResourceFieldItemType Type
        {
            get
            {
                return SelectResourceFieldItemType.card;
            }
        }
        public bool IsCredid { get; }
        public string PaymentSystem { get; }
        public string Icon { get; }
        #endregion
        #region Constructor
        public SelectResourceFieldItemCard(ReferenceItem referenceItem) : base(referenceItem)
        {
            var properties = referenceItem.Properties;

            bool isCredid;
            if (properties.TryGetBool("isCredid", out isCredid))
                this.IsCredid = isCredid;

            string paymentSystem;
            if (properties.TryGetString("paymentSystem", out paymentSystem))
                this.PaymentSystem = paymentSystem;

            string number;
            if (properties.TryGetString("maskedNumber", out number))
                this.Number = number;

            // This runs after PaymentSystem is read, so the icon follows it; a missing payment
            // system passes null to the helper.
            this.Icon = ImageUrlHelper.ImageForCardCoreResource(this.PaymentSystem);
        }
        #endregion
    }
}
