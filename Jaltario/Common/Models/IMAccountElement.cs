/*
 * Describes one operation on an IMA account: its date, a currency code, and incoming and outgoing
 * Money amounts taken from XML elements. Each setter raises a change notification only for a real
 * change.
 */
namespace Jaltario.Common.Models
{
    using System.Xml.Serialization;
    using Jaltario.Core;

    /// <summary>
    /// Класс элемента операции по счету ИМА.
    /// </summary>
    public class IMAccountElement : ModelBase, IIMAccountElement
    {
        private DateTimeHolder date;

        /// <summary>
        /// Stored as a bare code string and compared ordinally and case-sensitively, so a change in
        /// letter case alone counts as a new value and notifies.
        /// </summary>
        private string currency;

        private Money debit;

        private Money credit;

        /// <summary>
        /// Gets or sets дата.
        /// </summary>
        [XmlElement("date")]
        public DateTimeHolder Date
        {
            get
            {
                return this.date;
            }

            set
            {
                // Two nulls count as equal; otherwise DateTimeHolder's own Equals decides whether
                // a new instance is a change.
                if (object.Equals(this.date, value))
                {
                    return;
                }

                this.date = value;
                this.NotifyOfPropertyChange("Date");
            }
        }

        /// <summary>
        /// Gets or sets код валюты.
        /// </summary>
        [XmlElement("currency")]
        public string Currency
        {
            get
            {
                return this.currency;
            }

            set
            {
                if (string.Equals(this.currency, value))
                {
                    return;
                }

                this.currency = value;
                this.NotifyOfPropertyChange("Currency");
            }
        }

        /// <summary>
        /// Gets or sets Приход ИМА.
        /// </summary>
        [XmlElement("debit")]
        public Money Debit
        {
            get
            {
                return this.debit;
            }

            set
            {
                // Debit and Credit are separate fields, and this class never derives one from the
                // other or computes a net amount.
                if (object.Equals(this.debit, value))
                {
                    return;
                }

                this.debit = value;
                this.NotifyOfPropertyChange("Debit");
            }
        }

        /// <summary>
        /// Gets or sets расход ИМА.
        /// </summary>
        [XmlElement("credit")]
        public Money Credit
        {
            get
            {
                return this.credit;
            }

            set
            {
                if (object.Equals(this.credit, value))
                {
                    return;
                }

                this.credit = value;
                this.NotifyOfPropertyChange("Credit");
            }
        }
    }
}
