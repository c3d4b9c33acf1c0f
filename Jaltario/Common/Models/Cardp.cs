/*
 * Holds card password details bound from XML: the password number, the card number and how many
 * passwords are left. Each setter raises a change notification only when the new value differs
 * from the stored one.
 */
using System;
using Newtonsoft.Json;
using Jaltario.Common.Utils;

namespace Jaltario.Common.Models
{
    public class Cardp: ModelBase
    {
        private string passwordNumber;

        [System.Xml.Serialization.XmlElementAttribute("passwordNumber")]
        public string PasswordNumber {
            get { return this.passwordNumber; }
            set
            {
                if (string.Equals(this.passwordNumber, value)) return;
                this.passwordNumber = value;
                NotifyOfPropertyChange("PasswordNumber");
            }
        }
        
        private string cardNumber;

        [System.Xml.Serialization.XmlElementAttribute("cardNumber")]
        public string CardNumber {
            get { return this.cardNumber; }
            set
            {
                if (string.Equals(this.cardNumber, value)) return;
                this.cardNumber = value;
                NotifyOfPropertyChange("CardNumber");
            }
        }
        
        /// <summary>
        /// Stays 0 until a value is set, for example when the passwordLeft element is missing from
        /// the XML.
        /// </summary>
        private int passwordLeft;

        [System.Xml.Serialization.XmlElementAttribute("passwordLeft")]
        public int PasswordLeft {
            get { return this.passwordLeft; }
            set
            {
                // Plain int comparison. Setting the same count again raises no notification.
                if (this.passwordLeft== value) return;
                this.passwordLeft = value;
                NotifyOfPropertyChange("PasswordLeft");
            }
        }
    }
}
