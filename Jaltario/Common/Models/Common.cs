/*
 * Defines the data models for credit limits, debt details, virtual and delivered cards, and loans.
 * XmlSerializer fills them from the XML elements named by their XmlElement attributes. Most
 * classes derive from ModelBase and use one setter pattern: compare the new value with the field
 * and return early when they are equal. Otherwise the setter stores the value and calls
 * NotifyOfPropertyChange with the property's name, plus the names of any computed properties that
 * read that field. CreditCardDebtInfoBase, CreditCardDebtInfo and DeliveryCardStatus are plain
 * auto-property holders with no notifications. Loan also implements IProduct and IStatisticItem,
 * deriving both identifiers from Id, and caches its localized state label.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Caliburn.Micro;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.GeneralGroups;

namespace Jaltario.Common.Models
{
	/// <summary>
	/// Holds a credit limit, own funds, a minimum payment with its date, and the nested debt-info
	/// result. Each setter returns early on an equal value, and the static Equals treats two nulls
	/// as equal, so assigning null over null raises no notification.
	/// </summary>
	public class CreditType : ModelBase
	{
		private Money _limit;
		private Money _ownSum;
		private Money _minPayment;
		private DateTimeHolder _minPaymentDate;
		private CreditCardDebtInfoBase _debtInfoResult;

		[XmlElement("limit")]
		public Money Limit
		{
			get { return this._limit; }
			set
			{
				if (Equals(this._limit, value))
					return;

				this._limit = value;
				NotifyOfPropertyChange("Limit");
			}
		}

		[XmlElement("ownSum")]
		public Money OwnSum
		{
			get { return this._ownSum; }
			set
			{
				if (Equals(this._ownSum, value))
					return;

				this._ownSum = value;
				NotifyOfPropertyChange("OwnSum");
			}
		}

		[XmlElement("minPayment")]
		public Money MinPayment
		{
			get { return this._minPayment; }
			set
			{
				if (Equals(this._minPayment, value))
					return;

				this._minPayment = value;
				NotifyOfPropertyChange("MinPayment");
			}
		}

		[XmlElement("minPaymentDate")]
		public DateTimeHolder MinPaymentDate
		{
			get { return this._minPaymentDate; }
			set
			{
				if (Equals(this._minPaymentDate, value))
					return;

				this._minPaymentDate = value;
				NotifyOfPropertyChange("MinPaymentDate");
			}
		}

		/// <summary>
		/// This element name is capitalised, unlike the other elements of this class. It must match
		/// the incoming XML exactly, otherwise the property keeps its null default.
		/// </summary>
		[XmlElement("DebtInfoResult")]
		public CreditCardDebtInfoBase DebtInfoResult
		{
			get { return this._debtInfoResult; }
			set
			{
				if (Equals(this._debtInfoResult, value))
					return;

				this._debtInfoResult = value;
				NotifyOfPropertyChange("DebtInfoResult");
			}
		}
	}

	/// <summary>
	/// Wraps a status code with the debt details. When the DebtInfo element is absent, the
	/// serializer leaves DebtInfo null, so readers must check it before use.
	/// </summary>
	public class CreditCardDebtInfoBase
	{
		[XmlElement("StatusCode")]
		public int StatusCode { get; set; }

		[XmlElement("DebtInfo")]
		public CreditCardDebtInfo DebtInfo { get; set; }
	}

	/// <summary>
	/// Flat container of debt dates and amounts with no change notifications. The element names mix
	/// casing and underscores and must match the XML exactly. Some differ from their property
	/// names; for example, the element Debt fills DebtOnToday.
	/// </summary>
	public class CreditCardDebtInfo
	{
		[XmlElement("openDate")]
		public DateTimeHolder OpenDate { get; set; }

		[XmlElement("ovdAmount")]
		public Money OvdAmount { get; set; }

		[XmlElement("LastBillingDate")]
		public DateTimeHolder LastBillingDate { get; set; }

		[XmlElement("MandPaymOnReport")]
		public Money MandPaymOnReport { get; set; }

		[XmlElement("MandatoryPaymentPAN")]
		public Money MandatoryPaymentPAN { get; set; }

		[XmlElement("TotalOnReport")]
		public Money TotalOnReport { get; set; }

		[XmlElement("Debt")]
		public Money DebtOnToday { get; set; }

		[XmlElement("Total_Tomorrow")]
		public Money TotalTomorrow { get; set; }

		[XmlElement("Total_DayAfterTomorrow")]
		public Money TotalDayAfterTomorrow { get; set; }

		[XmlElement("Blocked_Funding")]
		public Money BlockedFunding { get; set; }

		[XmlElement("Blocked_Cache")]
		public Money BlockedCache { get; set; }

		[XmlElement("Total_ReportToday")]
		public Money TotalReportToday { get; set; }

	}

	/// <summary>
	/// Card number and expiry are kept as raw strings. The setters compare ordinally, so a value
	/// that differs only in letter case or spacing still counts as new and raises a notification.
	/// </summary>
	public class VirtualCard : ModelBase
	{
		private string _cardNumber;
		private string _expireDate;

		[XmlElement("cardNumber")]
		public string CardNumber
		{
			get { return this._cardNumber; }
			set
			{
				if (String.Equals(this._cardNumber, value, StringComparison.Ordinal))
					return;

				this._cardNumber = value;
				NotifyOfPropertyChange("CardNumber");
			}
		}

		[XmlElement("expireDate")]
		public string ExpireDate
		{
			get { return this._expireDate; }
			set
			{
				if (String.Equals(this._expireDate, value, StringComparison.Ordinal))
					return;

				this._expireDate = value;
				NotifyOfPropertyChange("ExpireDate");
			}
		}
	}

	/// <summary>
	/// Delivery status read from XML. Code wraps the enum in EnumHolder, and StatusDescription is
	/// filled from the lower-case statusdesc element.
	/// </summary>
	public class DeliveryCardStatus
	{

		[XmlElement("code")]
		public EnumHolder<DeliveryStatusCode> Code { get; set; }

		[XmlElement("statusdesc")]
		public string StatusDescription { get; set; }
	}

	/// <summary>
	/// Describes one debt detail row: its type, its short and full titles, an untyped value, a
	/// brush name and an enabled flag. None of its properties carry XML attributes.
	/// </summary>
	public class DebtDetailItemModel : ModelBase
	{
		private DebtDetailsItemType _type;
		private string _title;
		private string _fullTitle;
		/// <summary>
		/// Value is untyped. ToString only formats it when it is a Money, and object.Equals
		/// compares boxed value types by value, so assigning the same number twice raises nothing.
		/// </summary>
		private object _value;
		private string _brush;
		private bool _isEnabled;

		public DebtDetailsItemType Type
		{
			get { return _type; }
			set
			{
				if (_type == value)
					return;
				this._type = value;
				this.NotifyOfPropertyChange("Type");
			}
		}

		public string Title
		{
			get { return this._title; }
			set
			{
				if (String.Equals(_title, value, StringComparison.Ordinal))
					return;

				this._title = value;
				// A Title change also notifies FullTitle, because FullTitle falls back to Title
				// while no full title of its own is set.
				this.NotifyOfPropertyChange("FullTitle");
				NotifyOfPropertyChange("Title");
			}
		}

		public string FullTitle
		{
			// With _fullTitle null and Title "Debt", FullTitle reads "Debt". Setting FullTitle
			// back to null restores this fallback.
			get { return this._fullTitle ?? Title; }
			set
			{
				if (string.Equals(this._fullTitle, value, StringComparison.Ordinal))
					return;

				_fullTitle = value;
				this.NotifyOfPropertyChange("FullTitle");
			}
		}

		public object Value
		{
			get { return _value; }
			set
			{
				if (object.Equals(this._value, value))
					return;

				this._value = value;
				NotifyOfPropertyChange("Value");
			}
		}

		public string Brush
		{
			get { return _brush; }
			set
			{
				if (String.Equals(this._brush, value, StringComparison.Ordinal))
					return;

				this._brush = value;
				NotifyOfPropertyChange("Brush");
			}
		}

		public bool IsEnabled
		{
			get { return (_isEnabled); }
			set
			{
				if (this._isEnabled == value)
					return;

				this._isEnabled = value;
				this.NotifyOfPropertyChange("IsEnabled");
			}
		}

		/// <summary>
		/// Returns the Money amount formatted by ToDisplayString. A null Value, or a Value of any
		/// other type, yields the literal "0".
		/// </summary>
		public override string ToString()
		{
			var m = this.Value as Money;
			if (m != null)
				return m.Amount.ToDisplayString();

			else
				return "0";
		}
	}

	/// <summary>
	/// Loan summary read from XML and exposed both as a product and as a statistic item, with
	/// ProductId as the identifier for both.
	/// </summary>
	public class Loan : ModelBase, IProduct, IStatisticItem
	{
		private string _id;
		private string _name;
		private string _smsName;
		private Money _amount;
		private string _rate;
		private Money _balance;
		private Money _nextPayAmount;
		private DateTimeHolder _nextPayDate;
		private EnumHolder<LoanState> _state;

		[XmlElement("id")]
		public string Id
		{
			get { return this._id; }
			set
			{
				if (String.Equals(this._id, value, StringComparison.Ordinal))
					return;

				this._id = value;
				// Id feeds ProductId and StatisticId, so those names are notified along with Id
				// itself.
				this.NotifyOfPropertyChange("ProductId");
				this.NotifyOfPropertyChange("StatisticId");
				this.NotifyOfPropertyChange("Id");
			}
		}

		[XmlElement("name")]
		public string Name
		{
			get { return this._name; }
			set
			{
				if (String.Equals(this._name, value, StringComparison.Ordinal))
					return;

				this._name = value;
				this.NotifyOfPropertyChange("Name");
			}
		}

		[XmlElement("smsName")]
		public string SmsName
		{
			get { return this._smsName; }
			set
			{
				if (String.Equals(this._smsName, value, StringComparison.Ordinal))
					return;

				this._smsName = value;
				this.NotifyOfPropertyChange("SmsName");
			}
		}

		[XmlElement("amount")]
		public Money Amount
		{
			get { return this._amount; }
			set
			{
				if (Equals(this._amount, value))
					return;

				this._amount = value;
				this.NotifyOfPropertyChange("Amount");
			}
		}

		[XmlElement("rate")]
		public string Rate
		{
			get { return this._rate; }
			set
			{
				if (String.Equals(this._rate, value, StringComparison.Ordinal))
					return;

				this._rate = value;
				this.NotifyOfPropertyChange("Rate");
			}
		}

		/// <summary>
		/// Остаток
		/// </summary>
		public Money Balance
		{
			get { return this._balance; }
			// Balance has no XmlElement attribute, so XmlSerializer uses the property name Balance
			// as its element name. A change also notifies NextPayDateString, whose getter returns
			// empty while Balance is null.
			set
			{
				if (Equals(this._balance, value))
					return;

				this._balance = value;
				this.NotifyOfPropertyChange("NextPayDateString");
				this.NotifyOfPropertyChange("Balance");
			}
		}

		[XmlElement("nextPayAmount")]
		public Money NextPayAmount
		{
			get { return this._nextPayAmount; }
			set
			{
				if (Equals(this._nextPayAmount, value))
					return;

				this._nextPayAmount = value;
				this.NotifyOfPropertyChange("NextPayAmount");
			}
		}

		[XmlElement("nextPayDate")]
		public DateTimeHolder NextPayDate
		{
			get { return this._nextPayDate; }
			set
			{
				if (Equals(this._nextPayDate, value))
					return;

				this._nextPayDate = value;
				this.NotifyOfPropertyChange("NextPayDateString");
				this.NotifyOfPropertyChange("NextPayDate");
			}
		}

		[XmlElement("state")]
		public EnumHolder<LoanState> State
		{
			get { return this._state; }
			set
			{
				if (Equals(this._state, value))
					return;

				this._state = value;
				// Clearing the cached label makes the next StateString read rebuild it for the new
				// state before the notification is raised.
				this._stateString = null;
				NotifyOfPropertyChange("StateString");
				this.NotifyOfPropertyChange("State");
			}
		}

		/// <summary>
		/// Backing field for ProductId; null until the first read.
		/// </summary>
		private string _productId;
		public string ProductId
		{
			// Built on first read and then kept: with Id "42" the result is "loan:42". Later reads
			// return the stored string without reading Id again.
			get { return this._productId ?? (this._productId = ("loan:" + Id)); }
		}

		public ProductType ProductType
		{
			get { return ProductType.loans; }
		}

		/// <summary>
		/// Returns ProductId, so statistics and product lookups share one key.
		/// </summary>
		public string StatisticId
		{
			get { return ProductId; }
		}

		public string NextPayDateString
		{
			get
			{
				var nextPayDate = this.NextPayDate;
				// Returns an empty string unless a next payment date exists and holds a value and
				// Balance is set.
				if (nextPayDate == null || !nextPayDate.HasValue || this.Balance == null)
					return String.Empty;

				// Formats the date as a two-digit day, the full month name and a four-digit year,
				// using the current culture's month names.
				return this.NextPayDate.Value.ToString("dd MMMM yyyy");
			}
		}

		/// <summary>
		/// Cache for StateString. Null means the label has not been built yet or was invalidated by
		/// the State setter.
		/// </summary>
		private string _stateString;


		/// <summary>
		/// Builds a parenthesised, localized label for the loan state, such as "(открыт)" passed
		/// through LocalizeStrings.Get, and keeps it in _stateString. Later reads return the stored
		/// text until State changes.
		/// </summary>
		public string StateString
		{
			get
			{
				if (_stateString != null)
					return _stateString;
				var state = this.State;
				// A State that was never set gets the undefined-state label, which is not stored so
				// that a later State can still be shown.
				if (state == null)
					return string.Format("({0})", LocalizeStrings.Get("не определен"));
				// Each known state stores its label. Any other enum value falls to default and
				// stores the undefined-state label, so it is not rebuilt on later reads.
				switch (state.Value)
				{
					case LoanState.open:
						this._stateString = string.Format("({0})", LocalizeStrings.Get("открыт"));
						break;

					case LoanState.overdue:
						this._stateString = string.Format("({0})", LocalizeStrings.Get("просрочен"));
						break;

					case LoanState.closed:
						this._stateString = string.Format("({0})", LocalizeStrings.Get("закрыт"));
						break;

					default:
						this._stateString = string.Format("({0})", LocalizeStrings.Get("не определен"));
						break;
				}
				return this._stateString;
			}
		}

		private string _loadingStateString;
		/// <summary>
		/// A free-form loading message assigned from outside. It has no XmlElement attribute and no
		/// link to State or StateString.
		/// </summary>
		public string LoadingStateString
		{
			get { return _loadingStateString; }
			set
			{
				if (String.Equals(this._loadingStateString, value, StringComparison.Ordinal))
					return;

				this._loadingStateString = value;
				NotifyOfPropertyChange("LoadingStateString");
			}
		}
	}

	/// <summary>
	/// Full loan details read from XML. DetailExtra has no attribute, so the serializer uses its
	/// property name as the element name. Amount is excluded by XmlIgnore and holds only values
	/// assigned in code.
	/// </summary>
	public class LoanDetail : ModelBase
	{
		private string _description;
		private string _rate;
		private string _repaymentMethod;
		private DateTimeHolder _termStart;
		private string _termDuration;
		private DateTimeHolder _termEnd;
		private string _borrowerFullName;
		private string _agreementNumber;
		private string _accountNumber;
		private string _personRole;
		private Money _doneAmount;
		private Money _balanceAmount;
		private string _address;
		private Money _nextPayAmount;
		private DateTimeHolder _nextPayDate;
		private LoanExtraDetail _detailExtra;
		private Money _amount;

		[XmlElement("description")]
		public string Description
		{
			get { return this._description; }
			set
			{
				if (String.Equals(this._description, value, StringComparison.Ordinal))
					return;

				this._description = value;
				NotifyOfPropertyChange("Description");
			}
		}

		[XmlElement("rate")]
		public string Rate
		{
			get { return this._rate; }
			set
			{
				if (String.Equals(this._rate, value, StringComparison.Ordinal))
					return;

				this._rate = value;
				NotifyOfPropertyChange("Rate");
			}
		}

		[XmlElement("repaymentMethod")]
		public string RepaymentMethod
		{
			get { return this._repaymentMethod; }
			set
			{
				if (String.Equals(this._repaymentMethod, value, StringComparison.Ordinal))
					return;

				this._repaymentMethod = value;
				NotifyOfPropertyChange("RepaymentMethod");
			}
		}

		[XmlElement("termStart")]
		public DateTimeHolder TermStart
		{
			get { return this._termStart; }
			set
			{
				if (Equals(this._termStart, value))
					return;

				this._termStart = value;
				NotifyOfPropertyChange("TermStart");
			}
		}

		[XmlElement("termDuration")]
		public string TermDuration
		{
			get { return this._termDuration; }
			set
			{
				if (String.Equals(this._termDuration, value, StringComparison.Ordinal))
					return;

				this._termDuration = value;
				NotifyOfPropertyChange("TermDuration");
			}
		}

		[XmlElement("termEnd")]
		public DateTimeHolder TermEnd
		{
			get { return this._termEnd; }
			set
			{
				if (Equals(this._termEnd, value))
					return;

				this._termEnd = value;
				NotifyOfPropertyChange("TermEnd");
			}
		}

		[XmlElement("borrowerFullName")]
		public string BorrowerFullName
		{
			get { return this._borrowerFullName; }
			set
			{
				if (String.Equals(this._borrowerFullName, value, StringComparison.Ordinal))
					return;

				this._borrowerFullName = value;
				NotifyOfPropertyChange("BorrowerFullName");
			}
		}

		[XmlElement("agreementNumber")]
		public string AgreementNumber
		{
			get { return this._agreementNumber; }
			set
			{
				if (String.Equals(this._agreementNumber, value, StringComparison.Ordinal))
					return;

				this._agreementNumber = value;
				NotifyOfPropertyChange("AgreementNumber");
			}
		}

		[XmlElement("accountNumber")]
		public string AccountNumber
		{
			get { return this._accountNumber; }
			set
			{
				if (String.Equals(this._accountNumber, value, StringComparison.Ordinal))
					return;

				this._accountNumber = value;
				NotifyOfPropertyChange("AccountNumber");
			}
		}

		[XmlElement("personRole")]
		public string PersonRole
		{
			get { return this._personRole; }
			set
			{
				if (String.Equals(this._personRole, value, StringComparison.Ordinal))
					return;

				this._personRole = value;
				NotifyOfPropertyChange("PersonRole");
			}
		}

		[XmlElement("doneAmount")]
		public Money DoneAmount
		{
			get { return this._doneAmount; }
			set
			{
				if (Equals(this._doneAmount, value))
					return;

				this._doneAmount = value;
				NotifyOfPropertyChange("DoneAmount");
			}
		}

		[XmlElement("balanceAmount")]
		public Money BalanceAmount
		{
			get { return this._balanceAmount; }
			set
			{
				if (Equals(this._balanceAmount, value))
					return;

				this._balanceAmount = value;
				NotifyOfPropertyChange("BalanceAmount");
			}
		}

		[XmlElement("address")]
		public string Address
		{
			get { return this._address; }
			set
			{
				if (String.Equals(this._address, value, StringComparison.Ordinal))
					return;

				this._address = value;
				NotifyOfPropertyChange("Address");
			}
		}

		[XmlElement("nextPayAmount")]
		public Money NextPayAmount
		{
			get { return this._nextPayAmount; }
			set
			{
				if (Equals(this._nextPayAmount, value))
					return;

				this._nextPayAmount = value;
				// Notifies NextPayDateString because, unlike Loan, this class needs NextPayAmount
				// rather than Balance to be set before it shows the date.
				NotifyOfPropertyChange("NextPayDateString");
				NotifyOfPropertyChange("NextPayAmount");
			}
		}

		[XmlElement("nextPayDate")]
		public DateTimeHolder NextPayDate
		{
			get { return this._nextPayDate; }
			set
			{
				if (Equals(this._nextPayDate, value))
					return;

				this._nextPayDate = value;
				NotifyOfPropertyChange("NextPayDateString");
				NotifyOfPropertyChange("NextPayDate");
			}
		}

		public LoanExtraDetail DetailExtra
		{
			get { return this._detailExtra; }
			set
			{
				if (Equals(this._detailExtra, value))
					return;

				this._detailExtra = value;
				NotifyOfPropertyChange("DetailExtra");
			}
		}

		[XmlIgnore]
		public Money Amount
		{
			get { return _amount; }
			set
			{
				if (Equals(this._amount, value))
					return;

				this._amount = value;
				NotifyOfPropertyChange("Amount");
			}
		}

		public string NextPayDateString
		{
			get
			{
				var nextPayDate = this.NextPayDate;
				// Returns empty when the date is missing, holds no value, or NextPayAmount is
				// null. Otherwise it uses the same day, month name and year format as Loan.
				if (nextPayDate == null || !nextPayDate.HasValue || this.NextPayAmount == null)
					return string.Empty;

				return this.NextPayDate.Value.ToString("dd MMMM yyyy");
			}
		}

	}

	/// <summary>
	/// Extra loan attributes: an overdue message, kind, full name, rate, type, term end, and the
	/// original and remaining amounts, each notified on change.
	/// </summary>
	public class LoanExtraDetail : ModelBase
	{
		private string _overdueMessage;
		private string _kind;
		private string _fullName;
		private string _rate;
		private string _type;
		private DateTimeHolder _termEnd;
		private Money _origianlAmount;
		private Money _remainAmount;

		[XmlElement("overdueMessage")]
		public string OverdueMessage
		{
			get { return this._overdueMessage; }
			set
			{
				if (String.Equals(this._overdueMessage, value, StringComparison.Ordinal))
					return;

				this._overdueMessage = value;
				NotifyOfPropertyChange("OverdueMessage");
			}
		}

		[XmlElement("kind")]
		public string Kind
		{
			get { return this._kind; }
			set
			{
				if (String.Equals(this._kind, value, StringComparison.Ordinal))
					return;

				this._kind = value;
				NotifyOfPropertyChange("Kind");
			}
		}

		[XmlElement("fullName")]
		public string FullName
		{
			get { return this._fullName; }
			set
			{
				if (String.Equals(this._fullName, value, StringComparison.Ordinal))
					return;

				this._fullName = value;
				NotifyOfPropertyChange("FullName");
			}
		}

		[XmlElement("rate")]
		public string Rate
		{
			get { return this._rate; }
			set
			{
				if (String.Equals(this._rate, value, StringComparison.Ordinal))
					return;

				this._rate = value;
				NotifyOfPropertyChange("Rate");
			}
		}

		[XmlElement("type")]
		public string Type
		{
			get { return this._type; }
			set
			{
				if (String.Equals(this._type, value, StringComparison.Ordinal))
					return;

				this._type = value;
				NotifyOfPropertyChange("Type");
			}
		}

		[XmlElement("termEnd")]
		public DateTimeHolder TermEnd
		{
			get { return this._termEnd; }
			set
			{
				if (Equals(this._termEnd, value))
					return;

				this._termEnd = value;
				NotifyOfPropertyChange("TermEnd");
			}
		}

		/// <summary>
		/// The element name here must match the incoming XML character for character, otherwise the
		/// amount stays null after deserialization.
		/// </summary>
		[XmlElement("origianlAmount")]
		public Money OrigianlAmount
		{
			get { return this._origianlAmount; }
			set
			{
				if (Equals(this._origianlAmount, value))
					return;

				this._origianlAmount = value;
				NotifyOfPropertyChange("OrigianlAmount");
			}
		}

		/// <summary>
		/// Remaining amount, set and notified independently of OrigianlAmount; no relation between
		/// the two is computed here.
		/// </summary>
		[XmlElement("remainAmount")]
		public Money RemainAmount
		{
			get { return this._remainAmount; }
			set
			{
				if (Equals(this._remainAmount, value))
					return;

				this._remainAmount = value;
				NotifyOfPropertyChange("RemainAmount");
			}
		}

	}

}
