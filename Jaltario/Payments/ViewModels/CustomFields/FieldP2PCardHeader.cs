/*
 * Header for a card receiver that shows the card number masked and formatted, with an image chosen
 * from the detected card type. When the number yields no known type, the receiver kind chooses the
 * image instead: phone transfers and Sbp each get their own image, and other kinds fall back to
 * the value.
 */
using Jaltario.Common.Models;
using Jaltario.Common.Utils;

namespace Jaltario.Payments.ViewModels.CustomFields
{
	public sealed class FieldP2PCardHeader : FieldP2PImageHeader
	{
		private RurPaymentReceiverSubType _receiverCardType;

		private CardSubType _detectedType;

		public RurPaymentReceiverSubType ReceiverCardType
		{
			get { return _receiverCardType; }
			set
			{
				if (value == _receiverCardType)
					return;
				_receiverCardType = value;
				NotifyOfPropertyChange("ReceiverCardType");
				// A detected card type keeps its own image; the receiver kind only matters when
				// detection gave Other.
				if (_detectedType == CardSubType.Other)
				{
					switch (_receiverCardType)
					{
						case RurPaymentReceiverSubType.PhoneFullId:
							Image = CardNumberHelper.GetCardImage(CardSubType.MomentPayment);
							break;
						case RurPaymentReceiverSubType.Sbp:
							Image = CardNumberHelper.GetCardImage(CardSubType.Fps);
							break;
						default:
							Image = CardNumberHelper.GetCardImage(Value);
							break;
					}
				}
			}
		}

		public FieldP2PCardHeader()
		{
			ReceiverCardType = RurPaymentReceiverSubType.CardNumber;
		}

		protected override void SetValue(string value)
		{
			_detectedType = CardNumberHelper.CardTypeDetect(value);
			switch (_detectedType)
			{
				case CardSubType.Other:
					break;
				default:
					Image = CardNumberHelper.GetCardImage(_detectedType);
					break;
			}
			// Detection runs on the raw value, while the stored Value is the masked, formatted
			// text.
			var masked = CardNumberHelper.Masked(value, '*');
			base.SetValue(CardNumberHelper.Formated(masked, true));
			MainText = Value;
		}
	}
}
