/*
 * Bindable model of one account entry read from XML: the number and name elements fill two string
 * properties, each raising a change notification only when the new value differs.
 */
using System;
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public class AccountAgreement : ModelBase, IAccountAgreement
    {
        private string _accountNumberNative;
        private string _name;

        [XmlElement("number")]

        public string NumberNative
        {
            get { return _accountNumberNative; }
            set
            {
                // Ordinal comparison: a value differing only in case still counts as a change and
                // notifies, while null replacing null does not.
                if (string.Equals(_accountNumberNative, value, StringComparison.Ordinal)) return;
                _accountNumberNative = value;
                NotifyOfPropertyChange("NumberNative");
            }
        }

        [XmlElement("name")]
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal)) return;
                _name = value;
                NotifyOfPropertyChange("Name");
            }
        }
    }
}
