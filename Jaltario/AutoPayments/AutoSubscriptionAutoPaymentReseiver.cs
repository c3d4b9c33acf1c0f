/*
 * Describes the receiver of an auto-subscription payment: name, service, the inn, account and kpp
 * strings, a nested bank record, the product the payment is drawn from, and a card number. Every
 * value maps to the XML element named in its attribute, and the two nested members are objects
 * deserialized from their own child elements. Each setter returns early on an unchanged value;
 * otherwise it stores the value and raises a change notification for that property alone.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.AutoPayments
{
    public class AutoSubscriptionAutoPaymentReseiver : ModelBase
    {
        private string name;

        [XmlElement("name")]
        public string Name
        {
            get { return name; }
            set
            {
                // The comparison is ordinal and case-sensitive, so values that differ only in
                // letter case count as a change, and null and empty are treated as different.
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }
                name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        private string service;

        [XmlElement("service")]
        public string Service
        {
            get { return service; }
            set
            {
                if (string.Equals(service, value, StringComparison.Ordinal))
                {
                    return;
                }
                service = value;
                NotifyOfPropertyChange(() => Service);
            }
        }

        private string inn;

        [XmlElement("inn")]
        public string Inn
        {
            get { return inn; }
            set
            {
                if (string.Equals(inn, value, StringComparison.Ordinal))
                {
                    return;
                }
                inn = value;
                NotifyOfPropertyChange(() => Inn);
            }
        }

        private string account;

        [XmlElement("account")]
        public string Account
        {
            get { return account; }
            set
            {
                if (string.Equals(account, value, StringComparison.Ordinal))
                {
                    return;
                }
                account = value;
                NotifyOfPropertyChange(() => Account);
            }
        }

        private string kpp;

        [XmlElement("kpp")]
        public string Kpp
        {
            get { return kpp; }
            set
            {
                if (string.Equals(kpp, value, StringComparison.Ordinal))
                {
                    return;
                }
                kpp = value;
                NotifyOfPropertyChange(() => Kpp);
            }
        }

        /// <summary>
        /// Equality here is whatever AutoSubscriptionReseiverBank and its base define. Editing the
        /// properties of the held bank object raises notifications on the bank itself, not on this
        /// Bank property.
        /// </summary>
        private AutoSubscriptionReseiverBank bank;

        [XmlElement("bank")]
        public AutoSubscriptionReseiverBank Bank
        {
            get { return bank; }
            set
            {
                if (Equals(bank, value))
                {
                    return;
                }
                bank = value;
                NotifyOfPropertyChange(() => Bank);
            }
        }

        /// <summary>
        /// AutoSubscriptionReseiverProductType declares no base class and no Equals, so only the
        /// same instance counts as unchanged. Assigning any new instance therefore notifies, even
        /// if its arrays hold the same items.
        /// </summary>
        private AutoSubscriptionReseiverProductType paymentProduct;

        [XmlElement("paymentProduct")]
        public AutoSubscriptionReseiverProductType PaymentProduct
        {
            get { return paymentProduct; }
            set
            {
                if (Equals(paymentProduct, value))
                {
                    return;
                }
                paymentProduct = value;
                NotifyOfPropertyChange(() => PaymentProduct);
            }
        }


        private string cardNumber;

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
    }
}
