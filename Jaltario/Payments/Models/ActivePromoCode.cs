/*
 * Holds one server-side promo code record that XmlSerializer fills from the elements named in the
 * XmlElement attributes. Every setter works the same way: it compares the new value with the
 * stored field and returns early if they are equal. Otherwise it stores the value and calls
 * NotifyOfPropertyChange with the property name as a string literal.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Payments;

namespace Jaltario.Payments.Models
{
	/// <summary>
	/// Описывает акцию сервера
	/// </summary>
	public class ActivePromoCode : ModelBase
	{
		/// <summary>
		/// The backing fields are private, so deserialization goes through the public setters and
		/// causes the same notifications as assignments made in code.
		/// </summary>
		private int id;
		private string name;
		private DateTimeHolder inputDate;
		private DateTimeHolder endDate;
		private int used;
		private bool active;
		private string closeReason;
		private PromoCodeDeposit promoCodeDeposit;

		/// <summary>
		/// Идентификатор
		/// </summary>
		[XmlElement("id")]
		public int Id
		{
			get { return id; }
			set
			{
				// Because of the early return, assigning the current value sends no notification;
				// assigning Id = 5 twice notifies once.
				if (id == value)
					return;

				id = value;
				// This literal must match the property name, so renaming the property means
				// changing the string too.
				NotifyOfPropertyChange("Id");
			}
		}

		/// <summary>
		/// название промокода 
		/// </summary>
		[XmlElement("name")]
		public string Name
		{
			get { return name; }
			set
			{
				if (string.Equals(name, value))
					return;

				name = value;
				NotifyOfPropertyChange("Name");
			}
		}

		/// <summary>
		/// дата начала действия 
		/// </summary>
		[XmlElement("inputDate")]
		public DateTimeHolder InputDate
		{
			get { return inputDate; }
			set
			{
				// object.Equals accepts null on either side and otherwise defers to
				// DateTimeHolder's own Equals, so assigning null over null is skipped.
				if (Equals(inputDate, value))
					return;

				inputDate = value;
				NotifyOfPropertyChange("InputDate");
			}
		}

		/// <summary>
		/// дата окончания действия  
		/// </summary>
		[XmlElement("endDate")]
		public DateTimeHolder EndDate
		{
			get { return endDate; }
			set
			{
				if (Equals(endDate, value))
					return;

				endDate = value;
				NotifyOfPropertyChange("EndDate");
			}
		}

		/// <summary>
		/// счетчик количество введений   
		/// </summary>
		[XmlElement("used")]
		public int Used
		{
			get { return used; }
			set
			{
				if (used == value)
					return;

				used = value;
				NotifyOfPropertyChange("Used");
			}
		}

		/// <summary>
		/// признак активности ( можно вводить )   
		/// </summary>
		[XmlElement("active")]
		public bool Active
		{
			get { return active; }
			set
			{
				if (active == value)
					return;

				active = value;
				NotifyOfPropertyChange("Active");
			}
		}

		/// <summary>
		/// причина закрытия   
		/// </summary>
		[XmlElement("closeReason")]
		public string CloseReason
		{
			get { return closeReason; }
			set
			{
				if (string.Equals(closeReason, value))
					return;

				closeReason = value;
				NotifyOfPropertyChange("CloseReason");
			}
		}

		/// <summary>
		/// описания вклада   
		/// </summary>
		[XmlElement("promoCodeDeposit")]
		public PromoCodeDeposit PromoCodeDeposit
		{
			get { return promoCodeDeposit; }
			set
			{
				if (Equals(promoCodeDeposit, value))
					return;

				promoCodeDeposit = value;
				NotifyOfPropertyChange("PromoCodeDeposit");
			}
		}
	}
}
