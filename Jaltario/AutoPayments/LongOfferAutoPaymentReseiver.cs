/*
 * Describes the receiver of a long-offer automatic payment by name, card and account, all held as
 * strings read from XML elements. Unlike the auto-subscription receiver, card and account here are
 * plain text rather than nested objects.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.AutoPayments
{
    public class LongOfferAutoPaymentReseiver : ModelBase
    {
        private string name;

        [XmlElement("name")]
        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }
                name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        /// <summary>
        /// Setting the card does not touch the account or notify for it. The two values are
        /// independent, and either may be null.
        /// </summary>
        private string card;

        [XmlElement("card")]
        public string Card
        {
            get { return card; }
            set
            {
                if (string.Equals(card, value, StringComparison.Ordinal))
                {
                    return;
                }
                card = value;
                NotifyOfPropertyChange(() => Card);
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
    }
}
