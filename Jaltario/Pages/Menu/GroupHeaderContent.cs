/*
 * Bindable header state for a group: its id, label, loading flag and show/hide state, plus two
 * values derived for the view. The progress bar is indeterminate only while the group is loading
 * and not shown. The arrow points up unless the state is Show. The derived properties have no
 * setters, so the IsGroupLoading and State setters raise their notifications as well.
 */
using System;
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.GeneralGroups;

namespace Jaltario.Pages.Menu
{
    public class GroupHeaderContent : ModelBase
    {
        private string _groupId;
        private bool _isGroupLoading;
        private GroupState _state;
        private string _label;

        public string GroupId
        {
            get { return _groupId; }
            set
            {
                if (String.Equals(_groupId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _groupId = value;
                NotifyOfPropertyChange("GroupId");
            }
        }

        public bool IsGroupLoading
        {
            get { return _isGroupLoading; }
            set
            {
                if (_isGroupLoading == value)
                {
                    return;
                }
                _isGroupLoading = value;
                // IsProgressBarIndeterminate reads this flag, so bound views must be told it may
                // have changed.
                NotifyOfPropertyChange("IsProgressBarIndeterminate");
                NotifyOfPropertyChange("IsGroupLoading");
            }
        }

        public bool IsProgressBarIndeterminate
        {
            // Loading with State Show gives false, and loading with any other state gives true.
            // When the group is not loading, the result is always false.
            get { return IsGroupLoading && State != GroupState.Show; }
        }

        public GroupState State
        {
            get { return _state; }
            set
            {
                if (_state == value)
                {
                    return;
                }
                _state = value;
                // Both derived properties read State, so each of them is notified before State
                // itself.
                NotifyOfPropertyChange("IsProgressBarIndeterminate");
                NotifyOfPropertyChange("ArrowImage");
                NotifyOfPropertyChange("State");
            }
        }

        public string Label { get
        {
            return _label;
        }
            set
            {
                if (String.Equals(_label, value, StringComparison.Ordinal))
                {
                    return;
                }
                _label = value;
                NotifyOfPropertyChange("Label");
            } }

        public string ArrowImage
        {
            get { 
                // Any state other than Show, for example the default value of the enum, selects
                // the up arrow.
                return State != GroupState.Show ? "/Resources/Images/arrow_up.png" : "/Resources/Images/arrow_down.png";
            
            }
        }
    }
}
