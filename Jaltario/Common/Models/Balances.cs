/*
 * Pairs an opening and a closing Money balance read from XML elements of the same names; each
 * setter notifies under its property's name only when the value changes.
 */
namespace Jaltario.Common.Models
{
    using System.Xml.Serialization;

    /// <summary>
    /// Class Balances.
    /// </summary>
    public class Balances : ModelBase
    {
        private Money openingBalance;

        private Money closingBalance;

        /// <summary>
        /// Gets or sets openingBalance.
        /// </summary>
        [XmlElement("openingBalance")]
        public Money OpeningBalance 
        {
            get
            {
                return this.openingBalance;
            }

            set
            {
                // Two nulls compare equal here, and non-null values go through Money's own Equals,
                // which decides whether a fresh but equal instance counts as a change.
                if (object.Equals(this.openingBalance, value))
                {
                    return;
                }

                this.openingBalance = value;
                this.NotifyOfPropertyChange("OpeningBalance");
            }
        }

        /// <summary>
        /// Gets or sets closingBalance.
        /// </summary>
        [XmlElement("closingBalance")]
        public Money ClosingBalance 
        {
            get
            {
                return this.closingBalance;
            }

            set
            {
                // This guard raises only ClosingBalance; changing one balance never raises an
                // event for the other.
                if (object.Equals(this.closingBalance, value))
                {
                    return;
                }

                this.closingBalance = value;
                this.NotifyOfPropertyChange("ClosingBalance");
            }
        }
    }
}
