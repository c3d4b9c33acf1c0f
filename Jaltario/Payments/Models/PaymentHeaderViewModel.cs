/*
 * Holds, as bindable properties, the title, the header state, a status text and a recommended
 * provider for a payment step. Each setter raises PropertyChanged for its own property only when
 * the new value differs from the stored one.
 */
using Caliburn.Micro;
using Jaltario.ServicePayment;

namespace Jaltario.Payments.Models
{
    /// <summary>
    /// Header of a payment step: the title and the state of the operation shown under it.
    /// </summary>
    public class PaymentHeaderViewModel : PropertyChangedBase
    {
        private string _title;
        private PaymentHeaderState _state;
        private string _statusText;
        private IPaymentElement _recommendedProvider;

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title == value)
                    return;
                _title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        public PaymentHeaderState State
        {
            get { return _state; }
            set
            {
                // PaymentHeaderState is compared by value, so assigning the current state again
                // changes nothing on screen.
                if (_state == value)
                    return;
                _state = value;
                NotifyOfPropertyChange(() => State);
            }
        }

        public string StatusText
        {
            get { return _statusText; }
            set
            {
                if (_statusText == value)
                    return;
                _statusText = value;
                NotifyOfPropertyChange(() => StatusText);
            }
        }

        /// <summary>
        /// The provider recommended for this payment; shown with the NormalRecommended state.
        /// </summary>
        public IPaymentElement RecommendedProvider
        {
            get { return _recommendedProvider; }
            set
            {
                // IPaymentElement is an interface, so == compares references: an equal but
                // separate provider object still replaces the stored one and notifies.
                if (_recommendedProvider == value)
                    return;
                _recommendedProvider = value;
                NotifyOfPropertyChange(() => RecommendedProvider);
            }
        }
    }
}
