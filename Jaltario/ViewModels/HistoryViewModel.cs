/*
 * Backs a history screen. It holds a collection of history operations built from the history
 * manager and, while active, copies that collection's loading flag into IsLoading. Activate and
 * Deactivate attach and detach that copying, so they must be called in pairs. A forced Load, which
 * the refresh button triggers, clears both the manager and the collection, while Clean clears only
 * the collection. Selecting an operation logs an analytics event and passes the operation to a
 * navigator, and the search button opens the search history view.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Caliburn.Micro;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Common.Configuration;
using Jaltario.Controls;
using Jaltario.Payments;
using Jaltario.ViewModels.Search;
using Jaltario.Components.Navigators;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels
{
    public class HistoryViewModel : LoadingViewModelBase, ICleanable, IAppBarSearcheable, IAppBarRefreshable
    {
        private readonly IHistoryManager _historyManager;

        private HistoryIncrementalLoadingCollection historyOperations;
        public HistoryIncrementalLoadingCollection HistoryOperations
        {
            get { return historyOperations; }
            set
            {
                if (Equals(historyOperations, value))
                    return;
                historyOperations = value;
                NotifyOfPropertyChange(() => HistoryOperations);
            }
        }

        /// <summary>
        /// Set once in the constructor from the app configuration, so changing that setting later
        /// does not affect an existing instance.
        /// </summary>
        public Visibility AppBarButtonSearchVisibility { get; }

        public Visibility AppBarButtonRefreshVisibility { get { return Visibility.Visible; } }

        public HistoryViewModel(IHistoryManager historyManager, IUserConfigurations userConfigurations, IAppConfigurations appConfigurations)
        {
            _historyManager = historyManager;
            AppBarButtonSearchVisibility = appConfigurations.HistorySearchEnabled ? Visibility.Visible : Visibility.Collapsed;
            // The last argument is true only when the app configuration and the user configuration
            // both enable omni-channel history.
            HistoryOperations = new HistoryIncrementalLoadingCollection(_historyManager, AnalyticsManager, appConfigurations.OmniChannelHistory && userConfigurations.OmniChannelHistoryService);
        }

        public override async Task Load(bool isMustUpdate = false, CancellationToken token = new CancellationToken())
        {
            // When isMustUpdate is false this method does nothing and the collection keeps its
            // current items.
            if (isMustUpdate)
            {
                _historyManager.Clean();
                HistoryOperations.Clear();
            }
        }

        public void Activate()
        {
            // Each call adds another subscription, so two calls without a Deactivate in between
            // would run the handler twice per change.
            HistoryOperations.LoadingChanged += OnHistoryOperationsOnOnLoadingChanged;
        }

        public void Deactivate()
        {
            HistoryOperations.LoadingChanged -= OnHistoryOperationsOnOnLoadingChanged;
        }

        private void OnHistoryOperationsOnOnLoadingChanged(object sender, bool historyIsLoading)
        {
            IsLoading = historyIsLoading;
        }

        public void SelectOperation(HistoryOperation operation)
        {
            if (operation != null)
            {
                // The demo check runs first, so the analytics event and navigation come after it.
                DemoService.CheckDemoMode();
                AnalyticsManager.WithParam("Operation Type", operation.Form.Value.ToString())
                    .SendEvent("History Operation Click");
                OperationHistoryNavigator.NavigateTo(operation);
            }
        }

        async public void AppBarButtonSearchClick()
        {
            AnalyticsManager.SendEvent("Search History Click");
            NavigationService.NavigateToViewModel<SearchHistoryViewModel>();
        }

        async public void AppBarButtonRefreshClick()
        {
            await Load(true);
        }

        public void Clean(CleaningState state)
        {
            // The state argument is ignored, and unlike a forced Load, the history manager is not
            // cleaned here.
            HistoryOperations.Clear();
        }
    }
}
