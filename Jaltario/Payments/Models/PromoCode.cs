/*
 * Describes one item of a promotion search result, read by XmlSerializer from the element names
 * given in the XmlElement attributes. Each setter stores a value only when it differs from the
 * current one and then calls NotifyOfPropertyChange with that property's name. Assigning the same
 * value again therefore stays silent.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Core;

namespace Jaltario.Payments.Models
{
	/// <summary>
	/// Описывает элемент результата поиска акций
	/// </summary>
	public class PromoCode : ModelBase
	{
		/// <summary>
		/// Id is a long here, while ActivePromoCode.Id is an int. Copying from this one into that
		/// one needs an explicit cast, which truncates values above int.MaxValue in an unchecked
		/// context.
		/// </summary>
		private long id;
		private int segment;
		private string shortName;
		private string fullName;
		private string description;
		private DateTimeHolder dateBegin;
		private DateTimeHolder dateEnd;

		/// <summary>
		///идентификатор с сервера для запроса деталей 
		/// </summary>
		[XmlElement("id")]
		public long Id
		{
			get { return id; }
			set
			{
				if (id == value)
					return;

				id = value;
				NotifyOfPropertyChange("Id");
			}
		}

		[XmlElement("segment")]
		public int Segment
		{
			get { return segment; }
			set
			{
				if (segment == value)
					return;

				segment = value;
				NotifyOfPropertyChange("Segment");
			}
		}

		/// <summary>
		/// Аббревиатура 
		/// </summary>
		[XmlElement("shortName")]
		public string ShortName
		{
			get { return shortName; }
			set
			{
				// Two-argument string.Equals is ordinal and null-safe: null over null is skipped,
				// but a change in letter case alone still notifies.
				if (string.Equals(shortName, value))
					return;

				shortName = value;
				NotifyOfPropertyChange("ShortName");
			}
		}

		/// <summary>
		/// имя кода 
		/// </summary>
		[XmlElement("fullName")]
		public string FullName
		{
			get { return fullName; }
			set
			{
				if (string.Equals(fullName, value))
					return;

				fullName = value;
				NotifyOfPropertyChange("FullName");
			}
		}

		[XmlElement("description")]
		public string Description
		{
			get { return description; }
			set
			{
				if (string.Equals(description, value))
					return;

				description = value;
				NotifyOfPropertyChange("Description");
			}
		}

		/// <summary>
		/// начало акции 
		/// </summary>
		[XmlElement("dateBegin")]
		public DateTimeHolder DateBegin
		{
			get { return dateBegin; }
			set
			{
				// object.Equals handles null on either side and otherwise uses DateTimeHolder's
				// Equals.
				if (Equals(dateBegin, value))
					return;

				dateBegin = value;
				NotifyOfPropertyChange("DateBegin");
			}
		}

		/// <summary>
		/// конец акции 
		/// </summary>
		[XmlElement("dateEnd")]
		public DateTimeHolder DateEnd
		{
			get { return dateEnd; }
			set
			{
				if (Equals(dateEnd, value))
					return;

				dateEnd = value;
				NotifyOfPropertyChange("DateEnd");
			}
		}
	}
}
