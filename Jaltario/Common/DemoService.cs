/*
 * Tracks whether the app is in demo mode: starting it signs in through the auth service resolved
 * from IoC with a fixed demo PIN and shows the demo button state on the root frame, and ending it
 * hides that state and asks the cleaning manager to clean with DemoComplete. IsDemo is the shared
 * flag every method checks, so repeated starts or ends do nothing. CheckDemoMode throws for
 * operations barred in demo, while the block dialog and Clean both lead to EndDemoMode.
 */
#region

using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Caliburn.Micro;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Services;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.Requests.Erib.Exceptions;

#endregion

namespace Jaltario.Common
{
    public class DemoService : IDemoService, ICleanable
    {
        private readonly IMessageDialogService _messageDialogService;
        private readonly ICleaningManager _cleaningManager;
        private Frame _currentContentFrame;

        private Frame CurrentContentFrame
        {
            // Cached on first use; if the window content is not a Frame the cast gives null,
            // nothing is cached and the lookup repeats next time.
            get { return _currentContentFrame ?? (_currentContentFrame = Window.Current.Content as Frame); }
        }

        private const string DemoPin = "11223";

        public bool IsDemo { get; private set; }

        public DemoService(IMessageDialogService messageDialogService, ICleaningManager cleaningManager)
        {
            _messageDialogService = messageDialogService;
            _cleaningManager = cleaningManager;
        }

        public async Task StartDemoMode(CancellationToken cancellation)
        {
            if (IsDemo)
            {
                return;
            }
            // Set before the await so a second call made during sign-in returns early; the catch
            // restores it if sign-in throws.
            IsDemo = true;
            try
            {
                await AuthDemo();
            }
            catch
            {
                IsDemo = false;
                throw;
            }
            // Cancellation is only checked after sign-in, so a cancelled start stays in demo mode
            // but leaves the button hidden.
            if (cancellation.IsCancellationRequested)
            {
                return;
            }
            ShowDemoButton();
        }

        public void EndDemoMode()
        {
            if (!IsDemo)
            {
                return;
            }
            HideDemoButton();
            // Cleared before cleaning, so if the manager calls Clean back, EndDemoMode returns at
            // the IsDemo check instead of looping.
            IsDemo = false;
            _cleaningManager.Clean(CleaningState.DemoComplete);
        }

        public void CheckDemoMode()
        {
            if (IsDemo)
            {
                throw new DemoAccessDeniedException().OnUI();
            }
        }

        private async Task AuthDemo()
        {
            await IoC.Get<IAuthService>().StartAuth(DemoPin);
        }

        private void ShowDemoButton()
        {
            VisualStateManager.GoToState(CurrentContentFrame, "ShowDemoButton", false);
        }

        private void HideDemoButton()
        {
            VisualStateManager.GoToState(CurrentContentFrame, "HideDemoButton", false);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or catch its errors.
        /// </summary>
        public async void ShowDemoModeBlockMessage()
        {
            var result =
                await _messageDialogService.ShowDialog(
                    LocalizeStrings.Get("Для осуществления операции Вам необходимо войти в систему"),
                    LocalizeStrings.Get("Внимание"), LocalizeStrings.Get("отмена"), LocalizeStrings.Get("войти"));
            // Right is the fourth label passed, the sign-in choice; cancelling leaves demo mode
            // on.
            if (result == DialogResult.Right)
            {
                EndDemoMode();
            }
        }

        public void Clean(CleaningState state)
        {
            // Relies on enum ordering: DemoComplete and every state declared after it end demo
            // mode.
            if (state >= CleaningState.DemoComplete)
            {
                EndDemoMode();
            }
        }
    }
}
