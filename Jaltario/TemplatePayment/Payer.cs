/*
 * Holds a pair of strings mapped to the XML elements name and value, and each setter calls
 * NotifyOfPropertyChange only when the new string differs ordinally from the stored one.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.TemplatePayment
{
    /// <summary>
    /// сущность плательщика.
    /// </summary>
    public class Payer : ModelBase
    {
        private string _name;
        private string _value;

        /// <summary>
        /// Имя.
        /// </summary>
		[XmlElement("name")]
        public string Name
        {
            get { return _name; }
            set
            {
                // A repeated assignment, including null over null, returns before notifying.
                if (string.Equals(_name, value)) return;
                _name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        /// <summary>
        /// Значение.
        /// </summary>
		[XmlElement("value")]
        public string Value
        {
            get { return _value; }
            set
            {
                if (string.Equals(_value, value)) return;
                _value = value;
                NotifyOfPropertyChange(() => Value);
            }
        }
    }
}
