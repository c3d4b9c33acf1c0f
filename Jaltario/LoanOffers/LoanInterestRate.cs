/// <summary>
/// Процентная ставка кредита
/// </summary>
namespace Jaltario.LoanOffers
{
    using System.Xml.Serialization;
    using Common.Models;

    /// <summary>
    /// Процентная ставка кредита
    /// </summary>
    public class LoanInterestRate : ModelBase
    {
        /// <summary>
        /// Min stays a string, so trimming to two decimal places has to happen wherever it is
        /// displayed.
        /// </summary>
        private string _min;
        private LoanInterestRateMax _max;

        /// <summary>
        /// min
        /// </summary>
        /// <remarks>
        /// Необходимо отображать 2 знака после запятой: 9,99, а не 9,9999
        /// </remarks>
        [XmlElement("min")]
        public string Min
        {
            get { return _min; }
            set
            {
                // Ordinal string comparison; "9.99" and "9.990" count as different and both
                // notify.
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
        public LoanInterestRateMax Max
        {
            get { return _max; }
            set
            {
                if (Equals(_max, value))
                {
                    return;
                }
                _max = value;
                NotifyOfPropertyChange();
            }
        }
    }
}
