/*
 * Shows a list of status messages in a dialog and closes the dialog once no messages are left.
 * Clicking an item finishes it if it is waitable and removes it, then tries to close. The finish
 * uses either the message's default result or a command's result. Deactivation finishes every
 * remaining waitable message with its default result and then clears the list.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Jaltario.Common;
using Jaltario.Common.Models;

namespace Jaltario.ViewModels.Other
{
    public class StatusMessageViewModel : DialogViewModelBase
    {
        private readonly IWindowManager _windowManager;

        private ObservableCollection<IStatusMessage> _statusMessages;

        public ObservableCollection<IStatusMessage> StatusMessages
        {
            get { return _statusMessages; }
            set
            {
                if (Equals(_statusMessages, value))
                {
                    return;
                }

                _statusMessages = value;
                NotifyOfPropertyChange(() => StatusMessages);
            }
        }

        public StatusMessageViewModel(IWindowManager windowManager)
        {
            StatusMessages = new ObservableCollection<IStatusMessage>();
            _windowManager = windowManager;
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            (view as Windows.UI.Xaml.Controls.Control)?.Focus(Windows.UI.Xaml.FocusState.Programmatic);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);

            // Each waitable message is finished before the list is cleared, so none is dropped
            // without a result.
            var waitToCancel = StatusMessages.Where(m => m is IWaitableMessage).Cast<IWaitableMessage>();
            foreach (var message in waitToCancel)
            {
                message.Finish(message.DefaultResult);
            }

            StatusMessages.Clear();
        }

        protected void ItemClick(object message)
        {
            var waitableMessage = message as IWaitableMessage;
            waitableMessage?.Finish(waitableMessage.DefaultResult);

            var statusMessage = message as IStatusMessage;
            // If the clicked object is not an IStatusMessage, it becomes null here, and Remove
            // leaves a list with no null entry unchanged.
            StatusMessages.Remove(statusMessage);
            TryClose();
        }

        protected void ItemClick(object message, DialogMessgeCommand command)
        {
            (message as IWaitableMessage)?.Finish(command.Result);

            var statusMessage = message as IStatusMessage;
            StatusMessages.Remove(statusMessage);
            TryClose();
        }

        /// <summary>
        /// The window is closed only when the list is empty, so a dialog with messages left stays
        /// open.
        /// </summary>
        private void TryClose()
        {
            if (StatusMessages.Count == 0)
            {
                _windowManager.Close(this);
            }
        }
    }
}
