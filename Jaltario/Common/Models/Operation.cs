/*
 * Models one account operation, with a date, a Money sum and a description taken from XML, and
 * notifies bound views only when a value really changes.
 */
namespace Jaltario.Common.Models
{
    using System.Xml.Serialization;
    using Jaltario.Core;

    /// <summary>
    /// Класс операции.
    /// </summary>
    public class Operation : ModelBase, IOperation
    {
        private DateTimeHolder date;

        private Money sum;

        private string description;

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
                // object.Equals lets a null date be replaced by null silently, and for non-null
                // values it relies on DateTimeHolder's Equals.
                if (object.Equals(this.date, value))
                {
                    return;
                }

                this.date = value;
                this.NotifyOfPropertyChange("Date");
            }
        }

        /// <summary>
        /// Gets or sets сумма.
        /// </summary>
        [XmlElement("sum")]
        public Money Sum
        {
            get
            {
                return this.sum;
            }

            set
            {
                if (object.Equals(this.sum, value))
                {
                    return;
                }

                this.sum = value;
                this.NotifyOfPropertyChange("Sum");
            }
        }

        /// <summary>
        /// Gets or sets описание.
        /// </summary>
        [XmlElement("description")]
        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                // Ordinal, case-sensitive comparison: a description that differs only in letter
                // case still replaces the old one and notifies, and null and the empty string
                // count as different values.
                if (string.Equals(this.description, value))
                {
                    return;
                }

                this.description = value;
                this.NotifyOfPropertyChange("Description");
            }
        }
    }
}
