/*
 * Shows one shared loading overlay through the window manager, counting nested Start calls so the
 * overlay closes only when every opener has called Stop. Start and Stop must run on the UI thread
 * whose dispatcher was captured at construction. Showing the overlay switches the status bar to
 * its half background, and closing it switches back to full.
 */
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Caliburn.Micro;
using Jaltario.Common.Interfaces;
using Jaltario.Core;
using Jaltario.ViewModels;
using System;
using System.Diagnostics;

namespace Jaltario.Common
{
    public class LoadingService : ILoadingService
    {
        private readonly CoreDispatcher _dispatcher;
        private readonly LoadingViewModel _loadingViewModel;
        private int _openedCount;
        private readonly ISystemComponentsManager _systemComponentsManager;
        private readonly IWindowManager _windowManager;

        public LoadingService(ISystemComponentsManager systemComponentsManager, IWindowManager windowManager, LoadingViewModel loadingViewModel)
        {
            // The dispatcher is taken from the constructing thread, so the service must be created
            // on the UI thread.
            _dispatcher = CoreWindow.GetForCurrentThread().Dispatcher;
            _systemComponentsManager = systemComponentsManager;
            _windowManager = windowManager;
            _loadingViewModel = loadingViewModel;
            // When the overlay view model deactivates, Stop runs and counts down one opener.
            _loadingViewModel.Deactivating += OnViewModelDeactivating;
        }

        private void OnViewModelDeactivating(object sender, DeactivationEventArgs e)
        {
            Stop();
        }


        public void Start()
        {
            Start(string.Empty);
        }

        public void Start(string text)
        {
            if (!_dispatcher.HasThreadAccess)
            {
                throw new MemberAccessException("Only UI thread");
            }

            _openedCount++;

            _loadingViewModel.LoadingText = text;

            // A count above one while the overlay is not shown means it was closed without
            // matching Stop calls. The count resets to 1 so the overlay is shown again below.
            if (_openedCount > 1 && !_windowManager.HasShow(_loadingViewModel))
            {
                _openedCount = 1;
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }

            // Only the first opener shows the overlay; for example, two Starts give a count of 2,
            // and the first Stop leaves it open.
            if (_openedCount == 1)
            {
                // Hides the on-screen keyboard before the overlay appears.
                InputPane.GetForCurrentView().TryHide();
                _windowManager.ShowViewModelAsync(_loadingViewModel);
                _systemComponentsManager.SetHalfStatusBarBackgroundColor();
            }
        }

        public void UpdateText(string text)
        {
            // Text changes are ignored while the overlay is not shown.
            if (_windowManager.HasShow(_loadingViewModel))
            {
                _loadingViewModel.LoadingText = text;
            }
        }

        public void Stop()
        {
            if (!_dispatcher.HasThreadAccess)
            {
                throw new MemberAccessException("Only UI thread");
            }

            // While the overlay is not shown, the count is left as it is.
            if (!_windowManager.HasShow(_loadingViewModel))
            {
                return;
            }

            _openedCount--;

            if (_openedCount > 0)
            {
                return;
            }
            // Clamps a count that dropped below zero back to zero before closing.
            _openedCount = 0;


            _windowManager.Close(_loadingViewModel);
            _systemComponentsManager.SetFullStatusBarBackgroundColor();
        }
    }
}
