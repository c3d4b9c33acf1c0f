/*
 * A loading dialog that shows bindable LoadingText and raises Deactivating for its subscribers
 * when the back button is pressed and nothing else has handled it.
 */
using System;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Components;
using Jaltario.Core.Extensions;
using Jaltario.Interfaces;

namespace Jaltario.ViewModels
{
    public class LoadingViewModel : DialogViewModelBase
    {
        private string _loadingText;
        public string LoadingText
        {
            get { return _loadingText; }
            set
            {
                if (string.Equals(_loadingText, value))
                    return;
                _loadingText = value;
                this.NotifyOfPropertyChange("LoadingText");
            }
        }

        public event EventHandler<DeactivationEventArgs> Deactivating;

        public LoadingViewModel()
        {
            DialogType = DialogType.Stuff;
        }

        /// <summary>
        /// Empty and does not call the base, so this dialog sets no status bar colors.
        /// </summary>
        public override void SetStatusBarColors()
        {

        }

        public override void Handle(BackPressedMessage message)
        {
            // The base handler is empty; Handled is checked after it so a press marked handled
            // raises no event.
            base.Handle(message);
            if (message.Args.Handled)
                return;

            OnDeactivating();
        }

        protected void OnDeactivating()
        {
            // With no subscribers nothing is raised.
            if (Deactivating != null)
                Deactivating(this, new DeactivationEventArgs());
        }
    }
}
