/*
 * Bindable card entry read from XML: the number and name elements fill two string properties that
 * notify only on a real change of value.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core;

namespace Jaltario.Common.Models
{
    public class CardAgreement : ModelBase, ICardAgreement
    {
        private string _cardNumberNative;
        private string _name;

        [XmlElement("number")]
        
        public string NumberNative
        {
            get { return _cardNumberNative; }
            set
            {
                // The ordinal test skips assigning an identical string, so writing the same number
                // again raises no event.
                if (string.Equals(_cardNumberNative, value, StringComparison.Ordinal)) return;
                _cardNumberNative = value;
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
