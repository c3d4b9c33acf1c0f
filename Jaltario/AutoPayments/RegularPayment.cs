/*
 * Represents one regular payment that is read from XML elements with lowercase names and bound to
 * the UI through change notifications. Setters skip unchanged values and also notify the computed
 * properties that depend on them: Image, ActiveFullCheck, AmountString and StatusString. CompareTo
 * sorts active payments before inactive ones and then by name.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;

namespace Jaltario.AutoPayments
{
	public class RegularPayment : ModelBase, IComparable
	{
		private string _id;

		private EnumHolder<AutoPaymentType> _type;

		private bool _active;

		private string _name;

		private string _executionEventDescription;

		private EnumHolder<ExecutionEventType> _executionEventType;

		private Money _amount;

		private EnumHolder<AutoPaymentStatus> _status;

		[XmlElement("id")]
		public string Id
		{
			get
			{
				return _id;
			}
			set
			{
				if (!string.Equals(_id, value, StringComparison.Ordinal))
				{
					_id = value;
					NotifyOfPropertyChange("Id");
				}
			}
		}

		[XmlElement("type")]
		public EnumHolder<AutoPaymentType> Type
		{
			get
			{
				return _type;
			}
			set
			{
				// The static object.Equals is null-aware and uses the holder's own Equals when
				// both sides are non-null.
				if (!Equals(_type, value))
				{
					_type = value;
					// Image depends on both Type and Active, so it is notified from both setters.
					NotifyOfPropertyChange("Image");
					NotifyOfPropertyChange("Type");
				}
			}
		}

		[XmlElement("active")]
		public bool Active
		{
			get
			{
				return _active;
			}
			set
			{
				if (_active != value)
				{
					_active = value;
					NotifyOfPropertyChange("ActiveFullCheck");
					NotifyOfPropertyChange("Image");
					NotifyOfPropertyChange("Active");
				}
			}
		}

		[XmlElement("name")]
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (!string.Equals(_name, value, StringComparison.Ordinal))
				{
					_name = value;
					NotifyOfPropertyChange("Name");
				}
			}
		}

		[XmlElement("executionEventDescription")]
		public string ExecutionEventDescription
		{
			get
			{
				return _executionEventDescription;
			}
			set
			{
				if (!string.Equals(_executionEventDescription, value, StringComparison.Ordinal))
				{
					_executionEventDescription = value;
					NotifyOfPropertyChange("ExecutionEventDescription");
				}
			}
		}

		[XmlElement("executionEventType")]
		public EnumHolder<ExecutionEventType> ExecutionEventType
		{
			get
			{
				return _executionEventType;
			}
			set
			{
				if (!Equals(_executionEventType, value))
				{
					_executionEventType = value;
					NotifyOfPropertyChange("AmountString");
					NotifyOfPropertyChange("ExecutionEventType");
				}
			}
		}

		[XmlElement("amount")]
		public Money Amount
		{
			get
			{
				return _amount;
			}
			set
			{
				if (!Equals(_amount, value))
				{
					_amount = value;
					NotifyOfPropertyChange("AmountString");
					NotifyOfPropertyChange("Amount");
				}
			}
		}

		[XmlElement("status")]
		public EnumHolder<AutoPaymentStatus> Status
		{
			get
			{
				return _status;
			}
			set
			{
				if (!Equals(_status, value))
				{
					_status = value;
					NotifyOfPropertyChange("ActiveFullCheck");
					NotifyOfPropertyChange("StatusString");
					NotifyOfPropertyChange("Status");
				}
			}
		}

		public bool ActiveFullCheck
		{
			get
			{
				// Both capitalizations of the active and new statuses are accepted. An inactive
				// payment is never counted as active, whatever its status.
				if (Active)
				{
					return Status.Value == AutoPaymentStatus.ACTIVE || Status.Value == AutoPaymentStatus.Active || Status.Value == AutoPaymentStatus.New || Status.Value == AutoPaymentStatus.NEW;
				}
				return false;
			}
		}

		public string AmountString
		{
			get
			{
				// Invoice-driven payments always show the localized "by invoice" text. Other
				// payments fall back to the same text when Amount is null or renders as empty.
				if (ExecutionEventType.Value == Jaltario.Common.Models.ExecutionEventType.BY_INVOICE)
				{
					return LocalizeStrings.Get("ПО СЧЕТУ");
				}
				string text = Amount?.ToString();
				return string.IsNullOrEmpty(text) ? LocalizeStrings.Get("ПО СЧЕТУ") : text;
			}
		}

		public string StatusString => Helpers.ToStringPresent(Status.Value);

		public string Image
		{
			get
			{
				// Picks the transfer icon or the general payment icon, each with a paused variant
				// that is used when Active is false.
				if (Type.Value == Jaltario.Common.Models.AutoPaymentType.autoTransfer)
				{
					return Active ? "/Resources/Images/Operations/icon_autotransfer.png" : "/Resources/Images/Operations/icon_autotransfer_pause.png";
				}
				return Active ? "/Resources/Images/Operations/icon_autopayments.png" : "/Resources/Images/Operations/icon_autopayments_pause.png";
			}
		}

		/// <summary>
		/// Active payments sort first: an active and an inactive payment give -1 from the active
		/// side and 1 from the other. Two payments with the same Active value are ordered by
		/// string.CompareTo on Name, which uses the current culture. A non-RegularPayment argument
		/// throws InvalidCastException at the cast.
		/// </summary>
		public int CompareTo(object obj)
		{
			RegularPayment tobj = (RegularPayment)obj;
			if (Active == tobj.Active)
			{
				return Name.CompareTo(tobj.Name);
			}
			return Active ? (-1) : 1;
		}
	}
}
