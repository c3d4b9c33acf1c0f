/// <summary>
/// Максимум
/// </summary>
namespace Jaltario.LoanOffers
{
    using System.Xml.Serialization;
    using Common.Models;

    /// <summary>
    /// Максимум
    /// </summary>
    public class LoanAmountMax : ModelBase
    {
        /// <summary>
        /// The cap as a Money amount. It sits next to MaxPercent, which is kept as text and never
        /// parsed here.
        /// </summary>
        private Money _maxAmount;
        private string _maxPercent;
        /// <summary>
        /// Read from the include element. The field stays false when XmlSerializer finds no such
        /// element.
        /// </summary>
        private bool _include;

        /// <summary>
        /// maxAmount
        /// </summary>
        [XmlElement("maxAmount")]
        public Money MaxAmount
        {
            get { return _maxAmount; }
            set
            {
                // Money is compared with object.Equals, so whether a new instance with equal
                // contents counts as a change depends on how Money defines Equals.
                if (Equals(_maxAmount, value))
                {
                    return;
                }
                _maxAmount = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// maxPercent
        /// </summary>
        [XmlElement("maxPercent")]
        public string MaxPercent
        {
            get { return _maxPercent; }
            set
            {
                // string.Equals does an ordinal, case-sensitive comparison, so "10" and "10.0"
                // count as different values and both notify.
                if (string.Equals(_maxPercent, value))
                {
                    return;
                }
                _maxPercent = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// include
        /// </summary>
        [XmlElement("include")]
        public bool Include
        {
            get { return _include; }
            set
            {
                // A bool compared by value, so assigning the same flag again does nothing.
                if (_include == value)
                {
                    return;
                }
                _include = value;
                NotifyOfPropertyChange();
            }
        }
    }
}
