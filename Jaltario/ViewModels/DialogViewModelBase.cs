/*
 * Base for dialog view models: a DialogType that only subclasses can set and that notifies on
 * change, plus a back-press handler that does nothing unless overridden.
 */
using Jaltario.Common;
using Jaltario.Components;

namespace Jaltario.ViewModels
{
    public class DialogViewModelBase : ViewModelBase, IDialogViewModel
    {
        private DialogType _dialogType;

        public DialogType DialogType
        {
            get { return _dialogType; }
            protected set
            {
                if (_dialogType == value)
                    return;
                _dialogType = value;
                NotifyOfPropertyChange("DialogType");
            }
        }

        public virtual void Handle(BackPressedMessage message)
        {

        }
    }
}
