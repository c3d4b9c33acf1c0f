/*
 * Money field that pairs a sell amount and a buy amount with a commission. Callers set the
 * sub-fields and then call Prepare. Prepare picks which amount to display and decides whether the
 * commission row shows. SetCurrency passes the currency on to both amounts.
 */
using Jaltario.Common.Models;
using Windows.UI.Xaml;

namespace Jaltario.Payments.ViewModels.CustomFields
{
	public sealed class FieldMoneyWithComission : FieldMoneySingleCurrencyBase
	{
		private FieldMoney _amount;

		public FieldMoney Amount
		{
			get { return _amount; }
			private set
			{
				if (Equals(_amount, value))
					return;
				_amount = value;
				NotifyOfPropertyChange("Amount");
			}
		}

		private FieldMoney _sellAmount;

		public FieldMoney SellAmount
		{
			get { return _sellAmount; }
			set
			{
				if (Equals(_sellAmount, value))
					return;
				_sellAmount = value;
				NotifyOfPropertyChange("SellAmount");
			}
		}

		private FieldMoney _buyAmount;

		public FieldMoney BuyAmount
		{
			get { return _buyAmount; }
			set
			{
				if (Equals(_buyAmount, value))
					return;
				_buyAmount = value;
				NotifyOfPropertyChange("BuyAmount");
			}
		}

		private FieldMoney _comission;

		public FieldMoney Comission
		{
			get { return _comission; }
			set
			{
				if (Equals(_comission, value))
					return;
				_comission = value;
				NotifyOfPropertyChange("Comission");
			}
		}

		private Visibility _comissionVisible;

		public Visibility ComissionVisible
		{
			get { return _comissionVisible; }
			set
			{
				if (_comissionVisible == value)
					return;
				_comissionVisible = value;
				NotifyOfPropertyChange("ComissionVisible");
			}
		}

		private bool _dontShowComission;

		public bool DontShowComission
		{
			get { return _dontShowComission; }
			set
			{
				if (_dontShowComission == value) return;
				_dontShowComission = value;
				NotifyOfPropertyChange("DontShowComission");
			}
		}

		public FieldMoneyWithComission()
		{
			Visible = true;
		}

		public void SetCurrency(Currency currency)
		{
			base.SetCurrency(currency);
			// Only amounts already assigned receive the currency; amounts set later keep their
			// own.
			SellAmount?.SetCurrency(currency);
			BuyAmount?.SetCurrency(currency);
		}

		public void Prepare()
		{
			// The sell amount is used when it has a value, and also when neither has one. The buy
			// amount is used only when it alone holds a value.
			if (!string.IsNullOrEmpty(SellAmount?.Value) || string.IsNullOrEmpty(BuyAmount?.Value))
				Amount = SellAmount;
			else
				Amount = BuyAmount;
			// The commission is hidden when DontShowComission is set or when it has no value.
			ComissionVisible = DontShowComission ? Visibility.Collapsed : string.IsNullOrEmpty(Comission?.Value) ? Visibility.Collapsed : Visibility.Visible;
		}
	}
}
