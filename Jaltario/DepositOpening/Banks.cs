/*
 * Models for deposit products and their terms, bound from XML and reported to the UI through
 * ModelBase change notifications. A Deposit holds ids, an optional promo code and an array of
 * Condition entries. Each Condition pairs a currency and a minimum balance with a ConditionPeriod
 * and a ConditionInterestRate. Setters return early on an unchanged value and otherwise notify;
 * some also reset a cached parse so derived properties recompute on their next read. ConditionItem
 * and CurrencyListItem add parsed numbers and currency-formatted text for display.
 */
using System;
using Jaltario.Enums;

namespace Jaltario.DepositOpening
{
	using System.Globalization;
	using System.Xml.Serialization;

	using Jaltario.Common;
	using Jaltario.Common.Models;
	using Jaltario.Payments.Models;

	public class Deposit : ModelBase
	{
		private string title;
		private int depositId;
		private int depositType;
		private int depositGroup;
		private bool usePromoRate;
		private PromoCode promocode;
		private Condition[] conditionsList;
		/// <summary>
		/// These public fields raise no change notification, so the bound InIcon, InColor, OutIcon
		/// and OutColor values are not told to refresh when they change.
		/// </summary>
		public bool InEnabled;
		public bool OutEnabled;
		public bool WithStartSum;
		public bool WithMinBalance;
		public bool Unlimited;

		[XmlElement("title")]
		public string Title
		{
			get { return title; }
			set
			{
				// The compare ignores case, so a change in letter case alone is dropped and the
				// old casing is kept; the other string setters here do the same.
				if (string.Equals(title, value, StringComparison.OrdinalIgnoreCase))
					return;

				title = value;
				NotifyOfPropertyChange(() => Title);
			}
		}

		[XmlElement("depositId")]
		public int DepositId
		{
			get { return depositId; }
			set
			{
				if (depositId == value)
					return;

				depositId = value;
				NotifyOfPropertyChange(() => DepositId);
			}
		}

		[XmlElement("depositType")]
		public int DepositType
		{
			get { return depositType; }
			set
			{
				if (depositType == value)
					return;

				depositType = value;
				NotifyOfPropertyChange(() => DepositType);
			}
		}

		[XmlElement("depositGroup")]
		public int DepositGroup
		{
			get { return depositGroup; }
			set
			{
				if (depositGroup == value)
					return;

				depositGroup = value;
				NotifyOfPropertyChange(() => DepositGroup);
			}
		}

		[XmlElement("usePromoRate")]
		public bool UsePromoRate
		{
			get { return usePromoRate; }
			set
			{
				if (usePromoRate == value)
					return;

				usePromoRate = value;
				NotifyOfPropertyChange(() => UsePromoRate);
			}
		}


		[XmlElement("promocode")]
		public PromoCode PromoCode
		{
			get { return promocode; }
			set
			{
				// Static Equals accepts null on either side, and it falls back to reference
				// equality unless PromoCode overrides Equals.
				if (Equals(promocode, value))
					return;

				promocode = value;
				NotifyOfPropertyChange(() => PromoCode);
			}
		}

		[XmlArray("conditionsList")]
		[XmlArrayItem("condition", typeof(Condition))]
		public Condition[] ConditionsList
		{
			get { return conditionsList; }
			set
			{
				// For arrays Equals compares references, so a new array with the same items still
				// counts as a change and notifies.
				if (Equals(conditionsList, value))
					return;

				conditionsList = value;
				NotifyOfPropertyChange(() => ConditionsList);
			}
		}

		public string InIcon
		{
			get
			{
				// The path switches to the _activ image only while InEnabled is true; OutIcon does
				// the same with OutEnabled.
				if (!InEnabled)
					return "/Resources/Images/AccountOpening/icn_arrow_up.png";
				else
					return "/Resources/Images/AccountOpening/icn_arrow_up_activ.png";
			}
		}

		public string InColor
		{
			get
			{
				// The disabled color has an alpha byte in #AARRGGBB form, while the enabled color
				// is opaque #RRGGBB.
				if (!InEnabled)
					return "#4c000000";
				else
					return "#35AB1C";
			}
		}

		public string OutIcon
		{
			get
			{
				if (!OutEnabled)
					return "/Resources/Images/AccountOpening/icn_arrow_down.png";
				else
					return "/Resources/Images/AccountOpening/icn_arrow_down_activ.png";
			}
		}

		public string OutColor
		{
			get
			{
				if (!OutEnabled)
					return "#4c000000";
				else
					return "#35AB1C";
			}
		}

		/// <summary>
		/// The values are joined with no separator, so type 1, id 23, group 4 gives "1234", and so
		/// does type 12, id 3, group 4.
		/// </summary>
		public override string ToString()
		{
			return $"{DepositType}{DepositId}{DepositGroup}";
		}
	}


	public class Condition : ModelBase
	{
		private string minimumBalance;
		private Currency currency;
		private ConditionPeriod period;
		private ConditionInterestRate interestRate;
		private int __poz;

		[XmlElement("minimumBalance")]
		public string MinimumBalance
		{
			get { return minimumBalance; }
			set
			{
				if (string.Equals(minimumBalance, value, StringComparison.OrdinalIgnoreCase))
					return;

				minimumBalance = value;
				NotifyOfPropertyChange(() => MinimumBalance);
			}
		}

		[XmlElement("currency")]
		public Currency Currency
		{
			get { return currency; }
			set
			{
				// == is reference equality unless Currency overloads it.
				if (currency == value)
					return;

				currency = value;
				NotifyOfPropertyChange(() => Currency);
			}
		}

		[XmlElement("period")]
		public ConditionPeriod Period
		{
			get { return period; }
			set
			{
				if (Equals(period, value))
					return;

				period = value;
				NotifyOfPropertyChange(() => Period);
			}
		}

		[XmlElement("interestRate")]
		public ConditionInterestRate InterestRate
		{
			get { return interestRate; }
			set
			{
				if (Equals(interestRate, value))
					return;

				interestRate = value;
				NotifyOfPropertyChange(() => InterestRate);
			}
		}

		public int poz
		{
			get { return __poz; }
			set
			{
				if (__poz == value)
					return;

				__poz = value;
				NotifyOfPropertyChange(() => poz);
			}
		}
	}

	public class ConditionPeriod : ModelBase
	{
		private string @from;
		private Period _fromPeriod;
		private string to;
		private Period _toPeriod;

		[XmlElement("from")]
		public string From
		{
			get
			{
				return @from;
			}
			set
			{
				if (string.Equals(@from, value, StringComparison.OrdinalIgnoreCase))
					return;

				@from = value;
				// The cache is cleared before notifying, so FromPeriod reparses the new text on
				// its next read. FromInt is also notified because it parses From directly.
				_fromPeriod = null;
				NotifyOfPropertyChange(() => FromPeriod);
				NotifyOfPropertyChange(() => FromInt);
				NotifyOfPropertyChange(() => From);
			}
		}

		public Period FromPeriod
		{
			// Parsed lazily and cached. A null result from Period.Parse leaves the cache empty, so
			// that case is parsed again on each read.
			get { return _fromPeriod ?? (_fromPeriod = Period.Parse(From)); }
		}

		[XmlElement("to")]
		public string To
		{
			get
			{
				return to;
			}
			set
			{
				if (string.Equals(to, value, StringComparison.OrdinalIgnoreCase))
					return;

				to = value;
				_toPeriod = null;
				NotifyOfPropertyChange(() => ToPeriod);
				NotifyOfPropertyChange(() => ToInt);
				NotifyOfPropertyChange(() => To);
			}
		}

		public Period ToPeriod
		{
			get { return _toPeriod ?? (_toPeriod = Period.Parse(To)); }
		}

		public int ToInt
		{
			// int.Parse uses the current culture and throws on null or non-integer text, so ToInt
			// and FromInt work only when the string holds a plain integer.
			get { return int.Parse(To); }
		}
		public int FromInt
		{
			get { return int.Parse(From); }
		}

		public override string ToString()
		{
			// A missing end becomes empty. With To null the result is the From period's text
			// followed by "...", and with both null it is just "...".
			string from = "";
			string to   = "";
			if (From != null)
				from = FromPeriod.ToString();
			if (To != null)
				to = ToPeriod.ToString();
			return $"{@from}...{@to}";
		}
	}

	public class ConditionInterestRate : ModelBase
	{
		private string from;
		private string to;

		[XmlElement("from")]
		public string From
		{
			get
			{
				return @from;
			}
			set
			{
				if (string.Equals(@from, value, StringComparison.OrdinalIgnoreCase))
					return;

				@from = value;
				NotifyOfPropertyChange(() => From);
			}
		}

		[XmlElement("to")]
		public string To
		{
			get { return to; }
			set
			{
				if (string.Equals(to, value, StringComparison.OrdinalIgnoreCase))
					return;

				to = value;
				NotifyOfPropertyChange(() => To);
			}
		}
	}

	public class ConditionItem : ModelBase
	{
		/// <summary>
		/// en-US fixes '.' as the decimal separator for AmountOf and InterestRate, whatever the
		/// device locale.
		/// </summary>
		private readonly CultureInfo _enCulture = new CultureInfo("en-US");

		private Currency currency;
		private string amountOf;
		private ConditionPeriod period;
		private string interestRate;
		private bool selected;

		[XmlElement("currency")]
		public Currency Currency
		{
			get { return currency; }
			set
			{
				if (currency == value)
					return;

				currency = value;
				NotifyOfPropertyChange(() => Currency);
			}
		}

		[XmlElement("amountOf")]
		public string AmountOf
		{
			get { return amountOf; }
			set
			{
				if (string.Equals(amountOf, value, StringComparison.OrdinalIgnoreCase))
					return;

				amountOf = value;
				// -1 marks the cache as empty. A negative parsed amount also reads as empty, so it
				// is parsed again on every read.
				_amountOfDouble = -1d;
				NotifyOfPropertyChange(() => AmountOfDouble);
				NotifyOfPropertyChange(() => AmountOf);
			}
		}

		private double _amountOfDouble = -1d;
		public double AmountOfDouble
		{
			get
			{
				if (_amountOfDouble < 0d)
				{
					// Throws if AmountOf is null or not a number. "1,5" parses as 15 because ','
					// is the en-US group separator.
					_amountOfDouble = double.Parse(AmountOf, _enCulture);
				}
				return _amountOfDouble;
			}
		}

		[XmlElement("period")]
		public ConditionPeriod Period
		{
			get { return period; }
			set
			{
				if (Equals(period, value))
					return;

				period = value;
				NotifyOfPropertyChange(() => Period);
			}
		}

		[XmlElement("interestRate")]
		public string InterestRate
		{
			get { return interestRate; }
			set
			{
				if (string.Equals(interestRate, value, StringComparison.OrdinalIgnoreCase))
					return;

				interestRate = value;
				// Same cache reset as AmountOf, so InterestRateDouble reparses after the text
				// changes.
				_interestRateDouble = -1d;
				NotifyOfPropertyChange(() => InterestRateDouble);
				NotifyOfPropertyChange(() => InterestRate);
			}
		}

		private double _interestRateDouble = -1d;
		public double InterestRateDouble
		{
			get
			{
				if (_interestRateDouble < 0d)
				{
					_interestRateDouble = double.Parse(InterestRate, _enCulture);
				}
				return _interestRateDouble;
			}
		}

		public bool Selected
		{
			get { return selected; }
			set
			{
				if (selected == value)
					return;

				selected = value;
				NotifyOfPropertyChange(() => Selected);
			}
		}
	}

	public class CurrencyListItem : ModelBase
	{
		/// <summary>
		/// Static cultures are shared by all instances. ToString uses them to pick the symbol and
		/// separators for RUB, EUR and USD.
		/// </summary>
		private static CultureInfo _ruCulture = new CultureInfo("ru-RU");
		private static CultureInfo _deCulture = new CultureInfo("de-DE");
		private static CultureInfo _enCulture = new CultureInfo("en-US");

		private Currency currency;
		private string amount;

		[XmlElement("currency")]
		public Currency Currency
		{
			get { return currency; }
			set
			{
				if (currency == value)
					return;

				currency = value;
				NotifyOfPropertyChange(() => Currency);
			}
		}

		[XmlElement("amount")]
		public string Amount
		{
			get { return amount; }
			set
			{
				if (string.Equals(amount, value, StringComparison.OrdinalIgnoreCase))
					return;

				amount = value;
				NotifyOfPropertyChange(() => Amount);
			}
		}

		public override string ToString()
		{
			// Returns "" if either Amount or Currency is null.
			if (Amount != null && Currency != null)
			{
				// The sign is found with Contains, so a '+' or '-' anywhere in Amount counts. Only
				// '-' is removed before parsing; a leading '+' stays, and decimal.Parse accepts
				// it.
				string plus  = Amount.Contains("+") ? "+" : "";
				string minus = Amount.Contains("-") ? "-" : "";
				// This parse runs before the code check, so Amount text that cannot be parsed
				// throws even for currencies that reach the last branch.
				decimal value = decimal.Parse(Amount.Replace("-",""), _enCulture);
				if (Currency.Code == "RUB")
				{
					// For example, "-1234.5" with RUB gives "-" followed by the ru-RU currency
					// text for 1234.5, which puts the sign outside the symbol.
					return plus + minus + string.Format(_ruCulture, "{0:C}", value);
				}
				else if (Currency.Code == "EUR")
				{
					return plus + minus + string.Format(_deCulture, "{0:C}", value);
				}
				else if (Currency.Code == "USD")
				{
					return plus + minus + string.Format(_enCulture, "{0:C}", value);
				}
				else
				{
					// Other codes show the raw Amount text, sign included, followed by
					// Currency.Name.
					return Amount + " " + Currency.Name;
				}
			}
			else return "";
		}
	}
}
