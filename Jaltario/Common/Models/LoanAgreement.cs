/*
 * Bindable loan entry read from number and name elements; unlike the card and account entries its
 * number property is named Number.
 */
using System;
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public class LoanAgreement : ModelBase
    {
        private string _loanNumber;
        private string _name;

        [XmlElement("number")]
        public string Number
        {
            get { return _loanNumber; }
            set
            {
                // Only a value differing ordinally replaces the field and raises the Number
                // notification; null replacing null is no change.
                if (string.Equals(_loanNumber, value, StringComparison.Ordinal)) return;
                _loanNumber = value;
                NotifyOfPropertyChange("Number");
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
