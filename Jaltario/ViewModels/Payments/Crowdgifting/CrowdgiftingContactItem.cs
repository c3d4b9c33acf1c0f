/*
 * Extends a contact entry with bindable state for a crowdgifting contact list: a checked flag, a
 * state text with its color string, and two flags for the pro and active states. Each setter
 * returns early when the value is unchanged and otherwise raises a change notification. Bindings
 * are therefore refreshed only on real changes.
 */
using Jaltario.Contacts;

namespace Jaltario.ViewModels.Payments.Crowdgifting
{
    public class CrowdgiftingContactItem : ContactItem
    {
        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value) return;
                _isChecked = value;
                NotifyOfPropertyChange(() => IsChecked);
            }
        }

        private string _crowdfindingState;

        public string CrowdfindingState
        {
            get { return _crowdfindingState; }
            set
            {
                // string.Equals compares ordinally and treats two nulls as equal, so assigning
                // null over null raises no notification.
                if (string.Equals(_crowdfindingState, value)) return;
                _crowdfindingState = value;
                NotifyOfPropertyChange(() => CrowdfindingState);
            }
        }

        private string _crowdfindingStateColor;

        /// <summary>
        /// The color is kept as a plain string and is stored as given, without parsing or checking.
        /// </summary>
        public string CrowdfindingStateColor
        {
            get { return _crowdfindingStateColor; }
            set
            {
                if (string.Equals(_crowdfindingStateColor, value)) return;
                _crowdfindingStateColor = value;
                NotifyOfPropertyChange(() => CrowdfindingStateColor);
            }
        }

        private bool _crowdgiftingContainsPro;

        public bool CrowdgiftingContainsPro
        {
            get { return _crowdgiftingContainsPro; }
            set
            {
                if (_crowdgiftingContainsPro == value) return;
                _crowdgiftingContainsPro = value;
                NotifyOfPropertyChange(() => CrowdgiftingContainsPro);
            }
        }

        private bool _crowdgiftingIsActive;

        public bool CrowdgiftingIsActive
        {
            get { return _crowdgiftingIsActive; }
            set
            {
                if (_crowdgiftingIsActive == value) return;
                _crowdgiftingIsActive = value;
                NotifyOfPropertyChange(() => CrowdgiftingIsActive);
            }
        }
    }
}
