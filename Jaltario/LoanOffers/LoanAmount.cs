/// <summary>
/// Сумма займа
/// </summary>
namespace Jaltario.LoanOffers
{
    using System.Xml.Serialization;
    using Common.Models;

    /// <summary>
    /// Сумма займа
    /// </summary>
    public class LoanAmount : ModelBase
    {
        /// <summary>
        /// The minimum is a Money value, while the maximum is a LoanAmountMax object.
        /// </summary>
        private Money _min;
        private LoanAmountMax _max;

        /// <summary>
        /// min
        /// </summary>
        [XmlElement("min")]
        public Money Min
        {
            get { return _min; }
            set
            {
                // object.Equals treats two nulls as equal, so clearing a property that is already
                // null raises no notification. Two non-null objects are compared by Equals.
                if (Equals(_min, value))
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
        public LoanAmountMax Max
        {
            get { return _max; }
            set
            {
                // A new LoanAmountMax instance with the same contents counts as a change unless
                // its Equals says otherwise, so reassigning raises the notification.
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
