/*
 * Holds, as bindable properties, the enabled flag, three button visibilities and the auto payment
 * button's caption for the bar shown after a payment. Everything starts as false or null, so no
 * button is shown and the caption is empty until a caller sets them. Each setter returns early on
 * an equal value and otherwise raises PropertyChanged for its own property only.
 */
using Caliburn.Micro;

namespace Jaltario.Payments.Models
{
    /// <summary>
    /// Buttons offered after a finished payment: template, receipt and auto payment.
    /// </summary>
    public class PaymentAppBarViewModel : PropertyChangedBase
    {
        private bool _isEnabled;
        private bool _showCreateTemplateButton;
        private bool _showCheckButton;
        private bool _showAutopaymentButton;
        /// <summary>
        /// Null until set, and only relevant while ShowAutopaymentButton is true.
        /// </summary>
        private string _autopaymentButtonText;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value)
                    return;
                _isEnabled = value;
                NotifyOfPropertyChange(() => IsEnabled);
            }
        }

        public bool ShowCreateTemplateButton
        {
            get { return _showCreateTemplateButton; }
            set
            {
                // Setting true twice raises one notification; the second assignment returns here.
                if (_showCreateTemplateButton == value)
                    return;
                _showCreateTemplateButton = value;
                NotifyOfPropertyChange(() => ShowCreateTemplateButton);
            }
        }

        public bool ShowCheckButton
        {
            get { return _showCheckButton; }
            set
            {
                if (_showCheckButton == value)
                    return;
                _showCheckButton = value;
                NotifyOfPropertyChange(() => ShowCheckButton);
            }
        }

        public bool ShowAutopaymentButton
        {
            get { return _showAutopaymentButton; }
            set
            {
                if (_showAutopaymentButton == value)
                    return;
                _showAutopaymentButton = value;
                NotifyOfPropertyChange(() => ShowAutopaymentButton);
            }
        }

        public string AutopaymentButtonText
        {
            get { return _autopaymentButtonText; }
            set
            {
                // Strings are compared by value here, so an equal caption raises no notification,
                // while null and an empty caption count as different.
                if (_autopaymentButtonText == value)
                    return;
                _autopaymentButtonText = value;
                NotifyOfPropertyChange(() => AutopaymentButtonText);
            }
        }
    }
}
