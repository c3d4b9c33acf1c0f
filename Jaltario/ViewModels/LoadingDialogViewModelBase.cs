/*
 * Dialog base with loading support that starts as DialogType Stuff and calls StopLoad when the
 * back button is pressed.
 */
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Components;
using Jaltario.Core.Extensions;
using Jaltario.Interfaces;

namespace Jaltario.ViewModels
{
    public class LoadingDialogViewModelBase : PopupLoadingViewModel, IDialogViewModel
    {
        private DialogType _dialogType = DialogType.Stuff;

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
            // A press that an earlier handler already marked handled leaves the running load
            // alone.
            if (message.Args.Handled)
                return;

            StopLoad();
        }
    }
}
