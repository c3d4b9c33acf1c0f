/*
 * Drives the start screen shown before sign-in. SelectedIndex picks the tab, and the notification
 * list and unread count are read straight from IPushService. The screen subscribes to the event
 * aggregator in OnActivate and unsubscribes in OnDeactivate, so GoToPushesListMessage switches
 * tabs only while the screen is active. Each activation prepares the messages and then raises
 * change notifications for Pushes and UnreadCount, because neither property notifies by itself.
 * The click handlers only send analytics events and navigate or open dialogs.
 */
using System.Collections.ObjectModel;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Components;
using Jaltario.Utils;
using Jaltario.ViewModels.Map;
using Jaltario.ViewModels.Menu;
using Jaltario.ViewModels.Partners;

namespace Jaltario.ViewModels
{
    /// <summary>
    /// Стартовый экран до входа в приложение. Вкладка 0 - вход, демо-режим, банкоматы и отделения,
    /// партнеры, настройки и информация о приложении; вкладка 1 - полученные уведомления (на нее
    /// переключает уведомление, пришедшее, пока открыт этот экран).
    /// </summary>
    [PreLoginMarker(true)]
    public class MainViewModel : ViewModelBase, IHandle<GoToPushesListMessage>
    {
        public const int StartIndex = 0;
        public const int PushesIndex = 1;

        private readonly IEventAggregator _eventAggregator;
        private readonly IWindowManager _windowManager;
        private readonly IPushService _pushService;
        /// <summary>
        /// Starts at 0, which is StartIndex, so the sign-in tab shows first.
        /// </summary>
        private int _selectedIndex;

        public MainViewModel(IEventAggregator eventAggregator, IWindowManager windowManager, IPushService pushService)
        {
            _eventAggregator = eventAggregator;
            _windowManager = windowManager;
            _pushService = pushService;
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Because of this guard, the "Main Pushes Show" event is sent only on an actual
                // switch to tab 1. A second GoToPushesListMessage while that tab is already open
                // sends nothing.
                if (_selectedIndex == value)
                    return;
                _selectedIndex = value;
                NotifyOfPropertyChange(() => SelectedIndex);
                if (_selectedIndex == PushesIndex)
                {
                    AnalyticsManager.SendEvent("Main Pushes Show");
                }
            }
        }

        /// <summary>
        /// Уведомления, полученные до входа
        /// </summary>
        public ObservableCollection<IPushViewListItem> Pushes
        {
            // Returns the service's own collection, so items it adds appear without further
            // notification from this class.
            get { return _pushService.PushToView; }
        }

        public int UnreadCount
        {
            get { return _pushService.UnreadCount; }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            _eventAggregator.Subscribe(this);
            // Messages are prepared before the notifications, so bindings read the prepared list
            // and count.
            _pushService.PrepareMassages();
            NotifyOfPropertyChange(() => Pushes);
            NotifyOfPropertyChange(() => UnreadCount);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            _eventAggregator.Unsubscribe(this);
        }

        public void Handle(GoToPushesListMessage message)
        {
            // Goes through the setter, so the change notification and analytics event fire as for
            // a tab tap.
            SelectedIndex = PushesIndex;
        }

        public void LoginClick()
        {
            AnalyticsManager.SendEvent("Main Login Click");
            // The menu is asked for: before sign-in the frame adapter shows the registration page
            // instead and opens the menu once sign-in completes (AuthComplete).
            NavigationService.NavigateToViewModel<MenuViewModel>();
        }

        public async void DemoClick()
        {
            AnalyticsManager.SendEvent("Main Demo Click");
            // Awaits the demo dialog. Because the method is async void, any exception from the
            // dialog goes to the synchronization context and not to the caller.
            await _windowManager.ShowViewModelAsync<DemoViewModel>();
        }

        public void MapClick()
        {
            NavigationService.NavigateToViewModel<MapViewModel>();
        }

        public void PartnersClick()
        {
            NavigationService.NavigateToViewModel<PartnersViewModel>();
        }

        public void SettingsClick()
        {
            NavigationService.NavigateToSettings();
        }

        public void AboutClick()
        {
            NavigationService.NavigateToViewModel<AboutViewModel>();
        }

        public void PushClick(IPushViewListItem push)
        {
            if (push == null)
                return;
            // Where the notification leads is decided entirely by the push service.
            _pushService.ProcessNavigationsFromPush(push);
        }
    }
}
