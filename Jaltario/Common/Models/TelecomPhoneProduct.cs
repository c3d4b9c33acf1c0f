/*
 * Adapts a telecom phone and its balance, as received from the server, to the IProduct shape and
 * adds a loading flag and a client flag. Every setter compares first and raises a notification
 * named after its property only on a change. The properties are independent: storing a
 * TelecomBalance does not fill Balance or set IsBalanceReady, so code that loads the balance must
 * assign those itself. ProductType is fixed rather than stored.
 */
namespace Jaltario.Common.Models
{
    using Jaltario.Core;
    using Jaltario.Telecom;

    /// <summary>
    /// Счет телеком сотовой связи.
    /// </summary>
    public class TelecomPhoneProduct : ModelBase, IProduct
    {
        /// <summary>
        /// Kept alongside id, name and productId; the IProduct members are not read from this
        /// object, so both sets of values must be assigned separately.
        /// </summary>
        private TelecomPhone telecomPhone;

        private TelecomBalance telecomBalance;

        private bool isBalanceReady;

        private bool isClient;

        private Money balance;

        private string id;

        private string name;

        private string productId;

        /// <summary>
        /// Gets or sets телефон с сервера.
        /// </summary>
        public TelecomPhone TelecomPhone
        {
            get
            {
                return this.telecomPhone;
            }

            set
            {
                // Two nulls count as equal; otherwise TelecomPhone's own Equals decides, so
                // replacing it with an equal but distinct instance may raise nothing.
                if (object.Equals(this.telecomPhone, value))
                {
                    return;
                }

                this.telecomPhone = value;
                this.NotifyOfPropertyChange("TelecomPhone");
            }
        }

        /// <summary>
        /// Gets or sets баланс телефона с сервера.
        /// </summary>
        public TelecomBalance TelecomBalance
        {
            get
            {
                return this.telecomBalance;
            }

            set
            {
                // The balance object is only stored here; Balance and IsBalanceReady keep their
                // old values until they are set themselves.
                if (object.Equals(this.telecomBalance, value))
                {
                    return;
                }

                this.telecomBalance = value;
                this.NotifyOfPropertyChange("TelecomBalance");
            }
        }

        /// <summary>
        /// Gets признак загружен баланс или нет.
        /// </summary>
        public bool IsBalanceReady
        {
            get
            {
                return this.isBalanceReady;
            }

            set
            {
                // The flag starts false, and setting false again raises no event; only a real
                // switch to true, or back, notifies.
                if (this.isBalanceReady == value)
                {
                    return;
                }

                this.isBalanceReady = value;
                this.NotifyOfPropertyChange("IsBalanceReady");
            }
        }

        /// <summary>
        /// Gets является ли данный телефон привязанным к текущей учетной записи.
        /// </summary>
        public bool IsClient 
        {
            get
            {
                return this.isClient;
            }

            set
            {
                // Like the other flags this is compared by value, so assigning the same result
                // again raises no further notification.
                if (this.isClient == value)
                {
                    return;
                }

                this.isClient = value;
                this.NotifyOfPropertyChange("IsClient");
            }
        }

        #region Implementation of IProduct

        /// <summary>
        /// Gets or sets баланс.
        /// </summary>
        public Money Balance
        {
            get
            {
                return this.balance;
            }

            set
            {
                // This Money is independent of TelecomBalance; two nulls count as equal, and
                // otherwise Money's own Equals decides whether the value changed.
                if (object.Equals(this.balance, value))
                {
                    return;
                }

                this.balance = value;
                this.NotifyOfPropertyChange("Balance");
            }
        }

        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                // Ordinal, case-sensitive comparison; null and the empty string count as different
                // ids, so swapping one for the other notifies.
                if (string.Equals(this.id, value))
                {
                    return;
                }

                this.id = value;
                this.NotifyOfPropertyChange("Id");
            }
        }

        /// <summary>
        /// Gets or sets название продукта.
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                if (string.Equals(this.name, value))
                {
                    return;
                }

                this.name = value;
                this.NotifyOfPropertyChange("Name");
            }
        }
        
        /// <summary>
        /// Gets or sets идентификатор продукта.
        /// </summary>
        public string ProductId
        {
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
        /// Gets ProductType.
        /// </summary>
        public ProductType ProductType
        {
            // There is no setter or backing field, so every instance reports telecomPhone and no
            // notification for ProductType is ever raised.
            get
            {
                return ProductType.telecomPhone;
            }
        }

        #endregion
    }
}
