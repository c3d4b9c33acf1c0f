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
    public class LoanInterestRateMax : ModelBase
    {
        /// <summary>
        /// Kept as a string here, unlike LoanAmountMax.MaxAmount, which is Money. Any number
        /// formatting is left to whoever reads it.
        /// </summary>
        private string _maxAmount;
        private bool _include;

        /// <summary>
        /// maxAmount
        /// </summary>
        [XmlElement("maxAmount")]
        public string MaxAmount
        {
            get { return _maxAmount; }
            set
            {
                // string.Equals compares ordinally, so any textual difference, even a different
                // decimal separator, counts as a change.
                if (string.Equals(_maxAmount, value))
                {
                    return;
                }
                _maxAmount = value;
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
                // Compared by value. The field defaults to false when the include element is
                // missing.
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
