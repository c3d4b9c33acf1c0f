/*
 * Holds one autopayment entry (date, amount and status) read from XML elements. Each setter stores
 * the value and raises a change notification only when the new value differs from the stored one,
 * so bound views get no extra events.
 */
namespace Jaltario.Common.Models
{
    using System.Xml.Serialization;

    /// Класс элемента коллекции AutopaymentElement
    public class AutopaymentElement : ModelBase, IAutopaymentElement
    {
        /// <summary>
        /// The date is kept as raw text from the XML, and nothing here parses it, so its format is
        /// whatever the source sent.
        /// </summary>
        private string date;

        private Money amount;

        private string status;

        /// <summary>
        /// Gets or sets Дата
        /// </summary>
        [XmlElement("date")]
        public string Date
        {
            get
            {
                return this.date;
            }

            set
            {
                // string.Equals here is ordinal and case-sensitive, and two nulls count as equal,
                // so setting null over null raises nothing.
                if (string.Equals(this.date, value))
                {
                    return;
                }

                this.date = value;
                this.NotifyOfPropertyChange("Date");
            }
        }

        /// <summary>
        /// Gets or sets Сумма
        /// </summary>
        [XmlElement("amount")]
        public Money Amount
        {
            get
            {
                return this.amount;
            }

            set
            {
                // Static object.Equals treats two nulls as equal and otherwise uses Money's own
                // Equals, so that type decides whether an equal but distinct instance counts as a
                // change.
                if (object.Equals(this.amount, value))
                {
                    return;
                }

                this.amount = value;
                this.NotifyOfPropertyChange("Amount");
            }
        }

        /// <summary>
        /// Gets or sets Статус
        /// </summary>
        [XmlElement("status")]
        public string Status
        {
            get
            {
                return this.status;
            }

            set
            {
                if (string.Equals(this.status, value))
                {
                    return;
                }

                this.status = value;
                this.NotifyOfPropertyChange("Status");
            }
        }
    }
}
