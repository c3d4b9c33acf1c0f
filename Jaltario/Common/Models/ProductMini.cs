/*
 * Compact product record. Its identifier, text balance and Money value come from XML elements,
 * while the product link, type, numeric balance and credit flag carry no XmlElement attribute. All
 * seven setters follow one pattern: they store the value and raise a notification under the
 * property's own name only when it differs from the stored one.
 */
namespace Jaltario.Common.Models
{
    using System.Xml.Serialization;
    using Jaltario.Core;

    /// <summary>
    /// Продукт.
    /// </summary>
    public class ProductMini : ModelBase
    {
        private string id;

        /// <summary>
        /// The balance exists twice, as text here and as a double in balanceInDouble; neither
        /// setter updates the other, so callers must keep them consistent.
        /// </summary>
        private string balance;

        private Money value;

        private string productId;

        private ProductType productType;

        private double balanceInDouble;

        private bool isCredit;

        /// <summary>
        /// Gets Id.
        /// Идентификатор продукта.
        /// </summary>
        [XmlElement("id")]
        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                if (string.Equals(this.id, value))
                {
                    return;
                }

                this.id = value;
                this.NotifyOfPropertyChange("Id");
            }
        }

        /// <summary>
        /// Gets баланс продукта.
        /// </summary>
        [XmlElement("balance")]
        public string Balance
        {
            get
            {
                return this.balance;
            }

            set
            {
                if (string.Equals(this.balance, value))
                {
                    return;
                }

                this.balance = value;
                this.NotifyOfPropertyChange("Balance");
            }
        }

        /// <summary>
        /// Gets остаток по счету.
        /// </summary>
        [XmlElement("value")]
        public Money Value
        {
            get
            {
                return this.value;
            }

            set
            {
                // Two nulls count as equal; otherwise Money's own Equals decides whether a new
                // instance triggers a notification.
                if (object.Equals(this.value, value))
                {
                    return;
                }

                this.value = value;
                this.NotifyOfPropertyChange("Value");
            }
        }

        /// <summary>
        /// Gets привязка платежа к продукту.
        /// </summary>
        public string ProductId 
        {
            // This property has no XmlElement attribute, so if XmlSerializer reads it, it maps to
            // an element named after the property, ProductId.
            get
            {
                return this.productId;
            }

            set
            {
                if (string.Equals(this.productId, value))
                {
                    return;
                }

                this.productId = value;
                this.NotifyOfPropertyChange("ProductId");
            }
        }

        /// <summary>
        /// Gets тип продукта.
        /// </summary>
        public ProductType ProductType
        {
            get
            {
                return this.productType;
            }

            set
            {
                // Enums are compared by value; a new instance holds the enum's zero value, so
                // assigning that value first raises no event.
                if (this.productType == value)
                {
                    return;
                }

                this.productType = value;
                this.NotifyOfPropertyChange("ProductType");
            }
        }

        /// <summary>
        /// Gets balance in double.
        /// </summary>
        public double BalanceInDouble 
        {
            get
            {
                return this.balanceInDouble;
            }

            set
            {
                // Exact double equality: assigning 0.0 to a new instance raises nothing, but NaN
                // never equals itself, so assigning NaN again notifies every time.
                if (this.balanceInDouble == value)
                {
                    return;
                }

                this.balanceInDouble = value;
                this.NotifyOfPropertyChange("BalanceInDouble");
            }
        }

        /// <summary>
        /// Gets a value indicating whether is credit.
        /// </summary>
        public bool IsCredit
        {
            get
            {
                return this.isCredit;
            }

            set
            {
                // The flag is stored as given; nothing in this class derives it from Balance or
                // Value.
                if (this.isCredit == value)
                {
                    return;
                }

                this.isCredit = value;
                this.NotifyOfPropertyChange("IsCredit");
            }
        }
    }
}
