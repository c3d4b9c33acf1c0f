/*
 * Holds a contacts group header and a disabled flag, raising change notifications for bindings and
 * deriving a background color from the flag.
 */
using System;
using Jaltario.Common.Models;

namespace Jaltario.Components.Controls
{
    public class ContactsGroupItem: ModelBase
    {
        bool _isDisable;
        private string _gropHeader;

        public ContactsGroupItem(string header)
        {
            GropHeader = header;
        }

        public string GropHeader
        {
            get { return _gropHeader; }
            set
            {
                // An unchanged header returns early, so no redundant notification is raised.
                if (string.Equals(_gropHeader, value)) return;
                _gropHeader = value;
                NotifyOfPropertyChange(()=>GropHeader);
            }
        }

        public bool IsDisable
        {
            get
            {
                return _isDisable;
            }
            set
            {
                if (_isDisable == value) return;
                _isDisable = value;
                NotifyOfPropertyChange(()=>IsDisable);
                // BackgroundColor is computed from IsDisable, so its change is announced here.
                NotifyOfPropertyChange(()=>BackgroundColor);
            }
        }

        public string BackgroundColor
        {
            get
            {
                // Only the flag chooses between these two fixed color strings.
                return IsDisable ? "#9135AB1C" : "#35AB1C";
            }
        }
    }
}
