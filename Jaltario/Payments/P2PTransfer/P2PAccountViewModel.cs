/*
 * Tracks whether an account entry is empty or filled, and raises a State change notification only
 * when that state actually changes.
 */
using Jaltario.ViewModels;

namespace Jaltario.Payments.P2PTransfer
{
    public class P2PAccountViewModel : ViewModelBase
    {
        private P2PAccountState _state;

        public P2PAccountState State
        {
            get { return _state; }
            set
            {
                if (_state == value)
                {
                    return;
                }

                _state = value;

                NotifyOfPropertyChange("State");
            }
        }

        public void SetText(string text)
        {
            // Null and "" both map to Empty; any other text, even whitespace such as " ", maps to
            // Filled.
            State = string.IsNullOrEmpty(text) ? P2PAccountState.Empty : P2PAccountState.Filled;
        }
    }
}
