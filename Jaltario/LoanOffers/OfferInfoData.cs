namespace Jaltario.LoanOffers
{
    using System.Xml.Serialization;
    using Common.Models;

    /// <summary>
    /// Содержит массив кредитных продуктов
    /// </summary>
    public class OfferInfoData : ModelBase
    {
        /// <summary>
        /// Stays null when the loanOffers wrapper is absent; an empty wrapper gives an empty array
        /// instead.
        /// </summary>
        private LoanOffer[] _loanOffers; // содержит массив loanOffer - кредитных программ
        private LoanCardOffer[] _loanCardOffers; // содержит массив loanCardOffer - кредитных карт

        /// <summary>
        /// содержит массив кредитных продуктов(кредитных программ)
        /// </summary>
        [XmlArray("loanOffers")]
        [XmlArrayItem("loanOffer", typeof(LoanOffer))]
        public LoanOffer[] LoanOffers
        {
            get { return _loanOffers; }
            set
            {
                // Arrays compare by reference, so replacing one with an identical-content array
                // still notifies.
                if (Equals(_loanOffers, value))
                {
                    return;
                }
                _loanOffers = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// содержит массив кредитных продуктов(кредитных карт)
        /// </summary>
        [XmlArray("loanCardOffers")]
        [XmlArrayItem("loanCardOffer", typeof(LoanCardOffer))]
        public LoanCardOffer[] LoanCardOffers
        {
            get { return _loanCardOffers; }
            set
            {
                // Same reference rule as LoanOffers; callers must handle null as well as empty.
                if (Equals(_loanCardOffers, value))
                {
                    return;
                }
                _loanCardOffers = value;
                NotifyOfPropertyChange();
            }
        }
    }
}
