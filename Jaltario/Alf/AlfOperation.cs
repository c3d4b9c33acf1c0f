/*
 * Models one operation read from XML: id, date holder, comment, category id and name, card number,
 * card and national amounts, and the list of categories it may be assigned to. It also keeps
 * screen-side state: color, transfer visibility, transfer category and a sum string. It derives
 * directly from Caliburn.Micro's PropertyChangedBase, whose NotifyOfPropertyChange raises
 * PropertyChanged for the property named in the lambda. Every setter skips unchanged values, and
 * Date also announces Time, which is formatted from Date on each read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Caliburn.Micro;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.Alf
{
    public class AlfOperation : PropertyChangedBase
    {
        private long id;
        private DateTimeHolder date;
        private string comment;
        private string categoryId;
        private string categoryName;
        private string cardNumber;
        private Money cardAmount;
        private Money nationalAmount;
        private List<AlfCategory> availableCategories;
        private string color;
        private bool transferVisible;
        private string transferCategory;
        private string sum;

        [XmlElement("id")]
        public long Id
        {
            get { return id; }
            set
            {
                if (id == value)
                {
                    return;
                }
                id = value;
                NotifyOfPropertyChange(() => Id);
            }
        }

        [XmlElement("date")]
        public DateTimeHolder Date
        {
            get { return date; }
            set
            {
                // Static object.Equals treats null to null as no change; other values compare by
                // DateTimeHolder's own Equals.
                if (Equals(date, value))
                {
                    return;
                }
                date = value;
                // Time is read-only and derived from Date, so without this call a bound time text
                // would keep showing the old value.
                NotifyOfPropertyChange(() => Time);
                NotifyOfPropertyChange(() => Date);
            }
        }

        [XmlElement("comment")]
        public string Comment
        {
            get { return comment; }
            set
            {
                if (string.Equals(comment, value, StringComparison.Ordinal))
                {
                    return;
                }
                comment = value;
                NotifyOfPropertyChange(() => Comment);
            }
        }

        [XmlElement("categoryId")]
        public string CategoryId
        {
            get { return categoryId; }
            set
            {
                if (string.Equals(categoryId, value, StringComparison.Ordinal))
                {
                    return;
                }
                categoryId = value;
                NotifyOfPropertyChange(() => CategoryId);
            }
        }

        [XmlElement("categoryName")]
        public string CategoryName
        {
            get { return categoryName; }
            set
            {
                if (string.Equals(categoryName, value, StringComparison.Ordinal))
                {
                    return;
                }
                categoryName = value;
                NotifyOfPropertyChange(() => CategoryName);
            }
        }

        [XmlElement("cardNumber")]
        public string CardNumber
        {
            get { return cardNumber; }
            set
            {
                if (string.Equals(cardNumber, value, StringComparison.Ordinal))
                {
                    return;
                }
                cardNumber = value;
                NotifyOfPropertyChange(() => CardNumber);
            }
        }

        [XmlElement("cardAmount")]
        public Money CardAmount
        {
            get { return cardAmount; }
            set
            {
                if (Equals(cardAmount, value))
                {
                    return;
                }
                cardAmount = value;
                NotifyOfPropertyChange(() => CardAmount);
            }
        }

        [XmlElement("nationalAmount")]
        public Money NationalAmount
        {
            get { return nationalAmount; }
            set
            {
                if (Equals(nationalAmount, value))
                {
                    return;
                }
                nationalAmount = value;
                NotifyOfPropertyChange(() => NationalAmount);
            }
        }
		
		/// <summary>
		/// Serialized as an availableCategories element that wraps one category element per list
		/// item.
		/// </summary>
		[XmlArray("availableCategories"), XmlArrayItem("category", typeof(AlfCategory))]
        public List<AlfCategory> AvailableCategories
		{
		    get { return availableCategories; }
		    set
		    {
                // Lists compare by reference here. Adding to or removing from the current list and
                // assigning it back raises nothing; assign a new list to make bindings refresh.
                if (Equals(availableCategories, value))
                {
                    return;
                }
                availableCategories = value;
		        NotifyOfPropertyChange(() => AvailableCategories);
		    }
		}
		

        /// <summary>
        /// This property and the next three carry no XML attributes. Because they are public and
        /// writable, XmlSerializer still maps them to elements named after the properties.
        /// </summary>
        public string Color
        {
            get { return color; }
            set
            {
                if (string.Equals(color, value, StringComparison.Ordinal))
                {
                    return;
                }
                color = value;
                NotifyOfPropertyChange(() => Color);
            }
        }

        public bool TransferVisible
        {
            get { return transferVisible; }
            set
            {
                if (transferVisible == value)
                {
                    return;
                }
                transferVisible = value;
                NotifyOfPropertyChange(() => TransferVisible);
            }
        }

        public string TransferCategory
        {
            get { return transferCategory; }
            set
            {
                if (string.Equals(transferCategory, value, StringComparison.Ordinal))
                {
                    return;
                }
                transferCategory = value;
                NotifyOfPropertyChange(() => TransferCategory);
            }
        }

        public string Time
        {
            // Reads Date.Value on every call, so it throws NullReferenceException while Date is
            // null. If Value is a DateTime, the custom pattern HH:mm gives a two-digit 24-hour
            // hour and minutes, such as 09:05 or 21:40.
            get { return Date.Value.ToString("HH:mm"); }
        }

        /// <summary>
        /// Sum is kept as text beside the Money amounts and is not computed from them in this
        /// class.
        /// </summary>
        public string Sum
        {
            get { return sum; }
            set
            {
                if (string.Equals(sum, value, StringComparison.Ordinal))
                {
                    return;
                }
                sum = value;
                NotifyOfPropertyChange(() => Sum);
            }
        }
    }
}
