/*
 * Lets the user pick a precious-metal mass and shows its cost in rubles. The mass is kept in
 * _massValue and as text in Nominal. Each change to Nominal is also written into the money field
 * picked by the payment direction, and MoneyValue is recomputed as mass times _course.
 * PaymentDirection must be set to one of its two handled values before Nominal is read or written,
 * because only that setter assigns _amount. The course is either fixed at construction or fetched
 * from the rate manager whenever the metal or the direction changes.
 */
using System;
using Caliburn.Micro;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Ima;

namespace Jaltario.Payments.ViewModels.CustomFields
{
	public class FieldImaMass : FieldViewModel
	{
		private readonly IRateManager _rateManager;
		private readonly bool _isStaticCourse;
		private readonly double _staticCourse;
		private readonly FieldViewModel _exactAmount;
		private readonly FieldMoney _buyAmount;
		private readonly FieldMoney _sellAmount;
		/// <summary>
		/// Upper bound that PlusClick clamps the mass to.
		/// </summary>
		private readonly double MaxValue = 999999;

		private FieldMoney _amount;
		private double _stepByMetall;
		private double _massValue;

		/// <summary>
		/// Returns the fixed course when one was given at construction, otherwise the last rate
		/// fetched by UpdateCourse.
		/// </summary>
		private double _course
		{
			get
			{
				if (_isStaticCourse)
					return _staticCourse;
				return _dinamicCourse;
			}
		}

		private double _dinamicCourse;

		private bool _allowDecimal;

		public bool AllowDecimal
		{
			get { return _allowDecimal; }
			private set
			{
				if (_allowDecimal == value)
					return;
				_allowDecimal = value;
				NotifyOfPropertyChange("AllowDecimal");
			}
		}

		private string _defaultNominal;

		public string DefaultNominal
		{
			get { return _defaultNominal; }
			private set
			{
				if (String.Equals(_defaultNominal, value, StringComparison.Ordinal))
					return;
				_defaultNominal = value;
				NotifyOfPropertyChange("Nominal");
				NotifyOfPropertyChange("DefaultNominal");
			}
		}

		private string _nominal;

		public string Nominal
		{
			// An empty nominal is filled in lazily, from the current money field's value if it has
			// one, else from DefaultNominal. Going through the setter keeps the mass and the money
			// in step.
			get
			{
				if (!String.IsNullOrEmpty(_nominal))
					return _nominal;
				SetDefaultNominal();
				return _nominal;
			}
			set
			{
				if (String.Equals(_nominal, value, StringComparison.Ordinal))
					return;
				_nominal = value;
				NotifyOfPropertyChange("Nominal");
				// The parsed mass goes into the money field in server format and into the ruble
				// total.
				_massValue = _nominal.ParseDisplay();
				_amount.Value = _massValue.ToServerString();
				UpdateMoneyValue();
			}
		}

		private string _moneyValue;

		public string MoneyValue
		{
			get { return _moneyValue; }
			set
			{
				if (String.Equals(_moneyValue, value, StringComparison.Ordinal))
					return;
				_moneyValue = value;
				NotifyOfPropertyChange("MoneyValue");
			}
		}

		private Metall _metall;

		public Metall Metall
		{
			get { return _metall; }
			set
			{
				if (_metall == value)
					return;
				_metall = value;
				// Phizmet moves in whole units and other metals in tenths. This step is also the
				// floor for MinusClick and the source of the default nominal text.
				_stepByMetall = _metall == Metall.Phizmet ? 1 : 0.1;
				AllowDecimal = _metall != Metall.Phizmet;
				DefaultNominal = _stepByMetall.ToDisplayString();
				UpdateCourse();
				UpdateMoneyValue();
				NotifyOfPropertyChange("Metall");
			}
		}

		private ExactAmountType _paymentDirection;

		public ExactAmountType PaymentDirection
		{
			get { return _paymentDirection; }
			set
			{
				if (Equals(_paymentDirection, value))
					return;
				if (value == null)
					return;
				_paymentDirection = value;
				NotifyOfPropertyChange("PaymentDirection");
				// Keeps the entered value so it carries over to the newly chosen money field.
				var tn = _amount?.Value;
				if (_paymentDirection == ExactAmountType.DestinationFieldExact)
					_amount = _buyAmount;
				else if (_paymentDirection == ExactAmountType.ChargeOffFieldExact)
					_amount = _sellAmount;
				// The direction's name is stored in the exact-amount field.
				_exactAmount.Value = _paymentDirection.ToString();
				if (!String.IsNullOrEmpty(tn))
					_amount.Value = tn;
				UpdateCourse();
				UpdateMoneyValue();
			}
		}

		/// <summary>
		/// Shared setup; the public constructors add either a rate manager or a fixed course.
		/// </summary>
		protected FieldImaMass(FieldViewModel exactAmount, FieldMoney buyAmount, FieldMoney sellAmount)
		{
			Visible = true;
			Editable = false;
			_exactAmount = exactAmount;
			_buyAmount = buyAmount;
			_sellAmount = sellAmount;
		}

		public FieldImaMass(FieldViewModel exactAmount, FieldMoney buyAmount, FieldMoney sellAmount,
			IRateManager rateManager) : this(exactAmount, buyAmount, sellAmount)
		{
			_rateManager = rateManager;
		}

		public FieldImaMass(FieldViewModel exactAmount, FieldMoney buyAmount, FieldMoney sellAmount,
			double course) : this(exactAmount, buyAmount, sellAmount)
		{
			_isStaticCourse = true;
			_staticCourse = course;
		}

		private void SetDefaultNominal()
		{
			if (!String.IsNullOrEmpty(_amount.Value))
			{
				Nominal = _amount.Value;
				return;
			}
			Nominal = DefaultNominal;
		}

		private void UpdateCourse()
		{
			// A static course is never refreshed. Without a metal or a direction, the previous
			// rate is kept.
			if (_isStaticCourse || Metall == Metall.None || PaymentDirection == null)
				return;
			// When buying, the rate is from rubles to the metal's currency. When charging off, it
			// is from the metal to rubles on the sale side.
			if (PaymentDirection == ExactAmountType.DestinationFieldExact)
				_dinamicCourse = _rateManager.GetRate(CurrenciesDictionary.RUB, Metall.ToCurrency(), RateDirection.Buy);
			else if (PaymentDirection == ExactAmountType.ChargeOffFieldExact)
				_dinamicCourse = _rateManager.GetRate(Metall.ToCurrency(), CurrenciesDictionary.RUB, RateDirection.Sale);
		}

		private void UpdateMoneyValue()
		{
			// Formats with up to two decimals and appends the ruble name; for example, mass 2.5 at
			// course 4000 gives 10000 followed by that name.
			MoneyValue = (_massValue*_course).ToDisplayString("{0:0.##}") + " " + CurrenciesDictionary.RUB.Name;
		}

		public void PlusClick()
		{
			// Example: a non-Phizmet mass of 0.3 becomes 0.4.
			_massValue += _stepByMetall;
			if (_massValue > MaxValue)
				_massValue = MaxValue;
			CalcValues();
		}

		public void MinusClick()
		{
			_massValue -= _stepByMetall;
			// Never drops below one step: 0.1 minus 0.1 gives 0, which is raised back to 0.1.
			if (_massValue < _stepByMetall)
				_massValue = _stepByMetall;
			CalcValues();
		}

		private void CalcValues()
		{
			// Setting Nominal re-parses the text, so _massValue takes the displayed one-decimal
			// value. The extra UpdateMoneyValue covers the case where the text is unchanged and
			// the setter returns early, such as a plus click at MaxValue.
			Nominal = _massValue.ToDisplayString("{0:0.#}");
			UpdateMoneyValue();
		}
	}
}
