/// <summary>
/// Условия по кредитной карте
/// </summary>
namespace Jaltario.LoanOffers
{
    using System.Xml.Serialization;
    using Common.Models;

    /// <summary>
    /// Условия по кредитной карте
    /// </summary>
    public class LoanCondition : ModelBase
    {
        /// <summary>
        /// changeDate is read as an int, so XmlSerializer fails to deserialize the response if the
        /// element holds non-numeric text.
        /// </summary>
        private int _changeDate;
        private int _loanId;
        private LoanAmount _amount;
        private LoanInterestRate _interestRate;

        /// <summary>
        /// changeDate
        /// </summary>
        [XmlElement("changeDate")]
        public int ChangeDate
        {
            get { return _changeDate; }
            set
            {
                // The int properties compare by value, so setting the same number again raises no
                // notification.
                if (_changeDate == value)
                {
                    return;
                }
                _changeDate = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// loanId
        /// </summary>
        [XmlElement("loanId")]
        public int LoanId
        {
            get { return _loanId; }
            set
            {
                if (_loanId == value)
                {
                    return;
                }
                _loanId = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// amount
        /// </summary>
        [XmlElement("amount")]
        public LoanAmount Amount
        {
            get { return _amount; }
            set
            {
                // object.Equals treats two nulls as equal. Replacing the object with a different
                // instance notifies even when the two are alike, as long as Equals is not
                // overridden.
                if (Equals(_amount, value))
                {
                    return;
                }
                // Only replacing the whole object notifies here. Edits inside LoanAmount raise
                // their own notifications on that object, not on LoanCondition.
                _amount = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Процентная ставка кредита
        /// </summary>
        [XmlElement("interestRate")]
        public LoanInterestRate InterestRate
        {
            get { return _interestRate; }
            set
            {
                // Works the same way as Amount. Changing Min or Max inside the existing
                // LoanInterestRate notifies on that object and not on this one.
                if (Equals(_interestRate, value))
                {
                    return;
                }
                _interestRate = value;
                NotifyOfPropertyChange();
            }
        }
    }
}
