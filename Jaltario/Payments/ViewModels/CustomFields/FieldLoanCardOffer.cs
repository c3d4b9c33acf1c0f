/*
 * Visible field with an optional second value and help text, each paired with a Visibility that
 * starts Collapsed. Setting a text recomputes its visibility, so the view shows that element only
 * while the text is non-empty.
 */
using Windows.UI.Xaml;
using Jaltario.Common.Utils;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldLoanCardOffer : FieldViewModel
    {
        private string _secondValue;
        private string _helpText;
        private Visibility _secondValueVisibility = Visibility.Collapsed;
        private Visibility _helpTextVisibility = Visibility.Collapsed;

        public FieldLoanCardOffer()
        {
            Visible = true;
        }

        public string SecondValue
        {
            get { return _secondValue; }
            set
            {
                if (string.Equals(_secondValue, value)) return;
                _secondValue = value;
                NotifyOfPropertyChange("SecondValue");
                // For example, "5%" makes it Visible, while null or "" collapses it. An unchanged
                // text returns early and leaves the visibility as it is.
                SecondValueVisibility = string.IsNullOrEmpty(_secondValue) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Visibility SecondValueVisibility
        {
            get { return _secondValueVisibility; }
            set
            {
                // The visibility can also be set directly, but the next change to SecondValue
                // overrides it.
                if (_secondValueVisibility == value) return;
                _secondValueVisibility = value;
                NotifyOfPropertyChange("SecondValueVisibility");
            }
        }

        public string HelpText
        {
            get { return _helpText; }
            set
            {

                if (string.Equals(_helpText, value)) return;
                _helpText = value;
                NotifyOfPropertyChange("HelpText");
                HelpTextVisibility = string.IsNullOrEmpty(_helpText) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public Visibility HelpTextVisibility
        {
            get { return _helpTextVisibility; }
            set
            {
                // Same rule as SecondValueVisibility: it is recomputed whenever HelpText changes.
                if (_helpTextVisibility == value) return;
                _helpTextVisibility = value;
                NotifyOfPropertyChange("HelpTextVisibility");
            }
        }
    }
}
