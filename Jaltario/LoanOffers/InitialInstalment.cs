/*
 * Holds the minimum and maximum of an initial instalment as text taken from the XML min and max
 * elements. Each setter returns early when string.Equals finds the new value equal to the current
 * one. NotifyOfPropertyChange is therefore raised only when the value actually changes, so "10"
 * and "10.0" count as different.
 */
namespace Jaltario.LoanOffers
{
    using System.Xml.Serialization;
    using Common.Models;

    /// <summary>
    /// Первоначальный взнос
    /// </summary>
    public class InitialInstalment : ModelBase
    {
        private string _min;
        private string _max;

        /// <summary>
        /// min
        /// </summary>
        [XmlElement("min")]
        public string Min
        {
            get { return _min; }
            set
            {
                if (string.Equals(_min, value))
                {
                    return;
                }
                _min = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// max
        /// </summary>
        [XmlElement("max")]
        public string Max
        {
            get { return _max; }
            set
            {
                if (string.Equals(_max, value))
                {
                    return;
                }
                _max = value;
                NotifyOfPropertyChange();
            }
        }
    }
}
