/*
 * Shows one loan card offer option: its name, an image looked up from that name, and its list of
 * details. A tap toggles between the collapsed and expanded states. A null option leaves every
 * property unset and Visible untouched.
 */
using System;
using System.Collections.Generic;
using Jaltario.Common.Utils;
using Jaltario.LoanOffers;

namespace Jaltario.Payments.ViewModels.CustomFields
{
	public class FieldLoanCardOfferOtherDetails : FieldViewModel
	{
		private List<LoanCardOfferOptionDetailItem> _listDetails;

		public List<LoanCardOfferOptionDetailItem> ListDetails
		{
			get { return _listDetails; }
			private set
			{
				// Equals on lists compares references, so assigning the same list instance raises
				// no notification.
				if (Equals(_listDetails, value))
					return;
				_listDetails = value;
				NotifyOfPropertyChange("ListDetails");
			}
		}

		private string _cardName;

		public string CardName
		{
			get { return _cardName; }
			private set
			{
				if (String.Equals(_cardName, value, StringComparison.Ordinal))
					return;
				_cardName = value;
				NotifyOfPropertyChange("CardName");
			}
		}

		private string _cardImage;

		public string CardImage
		{
			get { return _cardImage; }
			private set
			{
				if (String.Equals(_cardImage, value, StringComparison.Ordinal))
					return;
				_cardImage = value;
				NotifyOfPropertyChange("CardImage");
			}
		}

		private FieldLoanCardOfferOtherDetailsState _state;

		public FieldLoanCardOfferOtherDetailsState State
		{
			get { return _state; }
			set
			{
				if (_state == value)
					return;
				_state = value;
				NotifyOfPropertyChange("State");
			}
		}

		public FieldLoanCardOfferOtherDetails(LoanCardOfferStageTypeOption option)
		{
			if (option == null)
				return;
			Visible = true;
			CardName = option.Name;
			// The image is derived from the card name, so CardName must be set first.
			CardImage = ImageUrlHelper.ImageForCard(CardName);
			ListDetails = option.ListDetails;
		}

		public void Tap()
		{
			// Any state other than Collapsed becomes Collapsed on a tap.
			if (State == FieldLoanCardOfferOtherDetailsState.Collapsed)
				State = FieldLoanCardOfferOtherDetailsState.Expanded;
			else
				State = FieldLoanCardOfferOtherDetailsState.Collapsed;
		}
	}
}
