/// <summary>
/// Вариант подачи заявки(initStage=STEP2)
/// </summary>
namespace Jaltario.LoanOffers
{
    using System.Xml.Serialization;
    using Common.Models;

    /// <summary>
    /// Вариант подачи заявки
    /// </summary>
    /// <remarks>
    /// Список вариантов предложений по кредитам с флагом, какой вариант является лучшим для клиента 
    /// (участвует в welcome-предложениях)
    /// </remarks>
    public class LoanOfferStageTypeOption : ModelBase
    {
        /// <summary>
        /// The five fields hold one deserialized option. Each one is changed only through its
        /// property, which skips the notification when the value is unchanged.
        /// </summary>
        private int _loanId;
        private string _name;
        private Money _offerSum;
        private string _rate;
        private int _duration;

        /// <summary>
        /// loanId
        /// </summary>
        /// <remarks>
        /// ID кредита в 2550
        /// </remarks>
        [XmlElement("loanId")]
        public int LoanId
        {
            get { return _loanId; }
            set
            {
                // An int compared by value. A missing loanId element leaves it at 0, and
                // XmlSerializer rejects a non-numeric one.
                if (_loanId == value)
                {
                    return;
                }
                _loanId = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// name
        /// </summary>
        [XmlElement("name")]
        public string Name
        {
            get { return _name; }
            set
            {
                // Ordinal, case-sensitive comparison, so names that differ only in letter case
                // still notify.
                if (string.Equals(_name, value))
                {
                    return;
                }
                _name = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// offerSum
        /// </summary>
        [XmlElement("offerSum")]
        public Money OfferSum
        {
            get { return _offerSum; }
            set
            {
                // object.Equals decides whether the Money changed. A different instance counts as
                // a change unless Money overrides Equals.
                if (Equals(_offerSum, value))
                {
                    return;
                }
                _offerSum = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// rate
        /// </summary>
        [XmlElement("rate")]
        public string Rate
        {
            get { return _rate; }
            set
            {
                // Rate stays text and is never parsed here, so "12.5" and "12.50" are different
                // values and both notify.
                if (string.Equals(_rate, value))
                {
                    return;
                }
                _rate = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// duration
        /// </summary>
        [XmlElement("duration")]
        public int Duration
        {
            get { return _duration; }
            set
            {
                // Compared as an int, so writing the same value twice raises no notification.
                if (_duration == value)
                {
                    return;
                }
                _duration = value;
                NotifyOfPropertyChange();
            }
        }
    }
}
