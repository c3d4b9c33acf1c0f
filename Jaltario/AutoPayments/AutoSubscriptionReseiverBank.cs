/*
 * Holds the bank of an auto-subscription receiver: name, bic and account strings, filled from XML
 * elements of the same names. Each setter uses ordinal, case-sensitive string equality and raises
 * a change notification only when the text actually differs, treating null and empty as different.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.AutoPayments
{
    /// <summary>
    /// AutoSubscriptionAutoPaymentReseiver.Bank holds instances of this class. Changes made here
    /// notify listeners of this object, not listeners of the receiver.
    /// </summary>
    public class AutoSubscriptionReseiverBank : ModelBase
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

        private string bic;

        [XmlElement("bic")]
        public string Bic
        {
            get { return bic; }
            set
            {
                if (string.Equals(bic, value, StringComparison.Ordinal))
                {
                    return;
                }
                bic = value;
                NotifyOfPropertyChange(() => Bic);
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
