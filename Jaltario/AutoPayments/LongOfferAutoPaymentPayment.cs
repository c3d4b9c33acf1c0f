/*
 * Describes the payment part of a long-offer automatic payment: a resource string, a percent
 * string and a money amount read from XML. Setters skip unchanged values, comparing strings
 * ordinally and the amount with object.Equals, and otherwise notify.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.AutoPayments
{
    public class LongOfferAutoPaymentPayment : ModelBase
    {
        private string resource;

        [XmlElement("resource")]
        public string Resource
        {
            get { return resource; }
            set
            {
                if (string.Equals(resource, value, StringComparison.Ordinal))
                {
                    return;
                }
                resource = value;
                NotifyOfPropertyChange(() => Resource);
            }
        }

        /// <summary>
        /// Percent is kept as raw text. Nothing here parses it or relates it to Amount, so any
        /// arithmetic must convert it first.
        /// </summary>
        private string percent;

        [XmlElement("percent")]
        public string Percent
        {
            get { return percent; }
            set
            {
                if (string.Equals(percent, value, StringComparison.Ordinal))
                {
                    return;
                }
                percent = value;
                NotifyOfPropertyChange(() => Percent);
            }
        }

        private Money amount;

        [XmlElement("amount")]
        public Money Amount
        {
            get { return amount; }
            set
            {
                if (Equals(amount, value))
                {
                    return;
                }
                amount = value;
                NotifyOfPropertyChange(() => Amount);
            }
        }
    }
}
