/*
 * Receiver field that takes either a phone number or a card number. Each setter switches the
 * linked receiver subtype field and this field's Name, keeps the raw input in Value and puts a
 * formatted copy in VisibleValue for display.
 */
using Jaltario.Common.Utils;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldAutoTransferCardPhone : FieldViewModel
    {
        private readonly string ExternalPhone = "externalPhoneNumber";
        private readonly string ExternalCard = "externalCardNumber";

        private readonly FieldViewModel _receiverSubType;

        private string _visibleValue;

        public FieldAutoTransferCardPhone(FieldViewModel receiverSubType)
        {
            Title = "Номер телефона/карты получателя";
            Visible = true;
            Editable = true;
            _receiverSubType = receiverSubType;
        }

        public string VisibleValue
        {
            get { return _visibleValue; }
            set
            {
                if (string.Equals(_visibleValue, value)) return;
                _visibleValue = value;
                NotifyOfPropertyChange("VisibleValue");
            }
        }

        public void SetPhoneNumber(string value)
        {
            _receiverSubType.Value = "ourPhone";
            Name = ExternalPhone;

            var clearNumber = PhoneNumberHelper.ClearPhoneNumber(value);
            // Formats a ten-digit number. "9001234567" becomes "900)123-4567" after the first two
            // inserts and then "900)123-45-67", which is shown as "+7(900)123-45-67".
            VisibleValue = "+7(" + clearNumber.Insert(3, ")").Insert(7, "-").Insert(10, "-");
            Value = value;
        }

        public void SetCardNumber(string value)
        {
            _receiverSubType.Value = "ourCard";
            Name = ExternalCard;
            // The card is shown masked with '*', while Value keeps the full number.
            VisibleValue = CardNumberHelper.Masked(value, '*');
            Value = value;
        }
    }
}
