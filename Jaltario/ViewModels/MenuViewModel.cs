/*
 * Drives the main pivot screen: four pivot positions backed by three child view models (general,
 * payments, history). It picks which general view model to build from personalization settings and
 * the current cluster, and tracks the selected tab. Changing SelectedIndex picks the child, sends
 * a show event with the swipe side, and starts the child's Load with the shared cancellation
 * token, which Clean cancels and replaces. Activation subscribes to back-press messages and
 * reloads the current tab; deactivation unsubscribes. App bar clicks are passed on to the selected
 * child when it implements the matching interface.
 */
using System;
using System.Threading;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Services;
using Jaltario.Common.Utils;
using Jaltario.Components;
using Jaltario.Components.Controls.Dialogs;
using Jaltario.Contacts;
using Jaltario.Core.Interfaces;
using Jaltario.Crowdgifting;
using Jaltario.Pages.Menu;
using Jaltario.Personalization;
using IWindowManager = Jaltario.Common.IWindowManager;

namespace Jaltario.ViewModels
{
    public class MenuViewModel : ViewModelBase, IHandle<BackPressedMessage>, ICleanable
    {
        /// <summary>
        /// Number of pivot positions used for wrap-around swipe detection; index 3 has no child
        /// here and maps to a null SelectedItem.
        /// </summary>
        private const int PivotItemsCount = 4;
        private readonly IAuthService _authService;
        private readonly IUserSettings _userSettings;
        private readonly IWindowManager _windowManager;
        private readonly IClusterManager _clusterManager;
        private readonly IContactsManager _contactsManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly ITutorialService _tutorialService;
        private readonly IAppConfigurations _appConfiguration;
        private readonly IUserConfigurations _userConfigurations;
        private readonly ICrowdgiftingManager _crowdgiftingManager;
        private readonly IMessageDialogService _messageDialogService;
        private bool _openAfterRegistration;
        /// <summary>
        /// Shared by every Load call started here; Clean cancels it and swaps in a fresh source so
        /// later loads do not start already cancelled.
        /// </summary>
        private CancellationTokenSource _tokenSource;
        public bool OpenAfterRegistration
        {
            get { return _openAfterRegistration; }
            set
            {
                if (_openAfterRegistration == value)
                    return;
                Set(ref _openAfterRegistration, value);
                NotifyOfPropertyChange(() => OpenAfterRegistration);
            }
        }

        private LoadingViewModelBase _selectedItem;
        public LoadingViewModelBase SelectedItem
        {
            get { return _selectedItem; }
            private set
            {
                if (Equals(_selectedItem, value))
                    return;
                _selectedItem = value;
                NotifyOfPropertyChange(() => SelectedItem);
            }
        }

        private int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (_selectedIndex == value)
                    return;
                // The swipe side must be computed before the backing field changes, because it
                // compares the new index against the old one.
                var swipe = GetSwipeType(value, _selectedIndex);
                SetSelectedItem(value, swipe);
                Set( ref _selectedIndex, value);
                // Null when the index has no child (3 or any other unmapped value), so no load
                // starts; the token is read at call time, so loads after Clean use the new source.
                SelectedItem?.Load(false, this._tokenSource.Token);
                NotifyOfPropertyChange(() => SelectedIndex);
            }
        }
        

        /// <summary>
        /// Scroll distance, in the list view's offset units, that each analytics scroll event
        /// accounts for.
        /// </summary>
        private const double ScrollOffsetForEvent = 200.0;
        private int _scrollCount;
        private double _generalListViewScrollOffsetDelta;
        private double _generalListViewScrollOffset;

        public double GeneralListViewScrollOffset
        {
            get { return _generalListViewScrollOffset; }
            set
            {
                if (_generalListViewScrollOffset == value)
                    return;
                // Accumulates absolute distance in both directions, so scrolling down 120 and then
                // back up 100 adds 220.
                _generalListViewScrollOffsetDelta += Math.Abs(_generalListViewScrollOffset - value);
                _generalListViewScrollOffset = value;
                NotifyOfPropertyChange(() => GeneralListViewScrollOffset);
                // Only the excess past the threshold is kept: offsets 0, 150, 350 give a delta of
                // 150 and then 350, which sends event 1 and leaves 150. A single jump of 500 sends
                // one event and carries 300 over to the next change.
                if (_generalListViewScrollOffsetDelta > ScrollOffsetForEvent)
                {
                    _scrollCount++;
                    _generalListViewScrollOffsetDelta = _generalListViewScrollOffsetDelta - ScrollOffsetForEvent;
                    AnalyticsManager.WithParam("Count", _scrollCount.ToString()).SendEvent("GeneralListView Scroll");
                }
            }
        }

        /// <summary>
        /// Treats the pivot as a ring of PivotItemsCount positions: for next 0 and previous 1,
        /// left1 is 1, giving Right; for next 0 and previous 3, right1 is (-1+4)%4 = 3, giving
        /// Left; for next 0 and previous 2, neither matches, giving None.
        /// </summary>
        private static PrevElementSide GetSwipeType(int newxtIndex, int prevIndex)
        {
            PrevElementSide swipe;
            var left1 = (newxtIndex + 1) % PivotItemsCount;
            var right1 = ((newxtIndex - 1) + PivotItemsCount) % PivotItemsCount;
            if (prevIndex == left1)
                swipe = PrevElementSide.Right;
            else if (prevIndex == right1)
                swipe = PrevElementSide.Left;
            else
            {
                swipe = PrevElementSide.None;
            }
            return swipe;
        }

        /// <summary>
        /// Maps a pivot index to its child and sends that tab's show analytics, tagged with the
        /// swipe side; index 3 and any other value clear the selection without sending an event.
        /// </summary>
        private void SetSelectedItem(int newSelectedIndex, PrevElementSide swipe)
        {
            var analytics = AnalyticsManager.WithParam("Previous Element Side", swipe.ToString());
            switch (newSelectedIndex)
            {
                case 0:
                    analytics.SendEvent("Main Show");
                    SelectedItem = GeneralViewModel;
                    break;
                case 1:
                    analytics.SendEvent("Payments Show");
                    SelectedItem = PaymentsListViewModel;
                    break;
                case 2:
                    analytics.SendEvent("History Show");
                    // Sets the CountFromAppStart dimension to 1 every time history is shown,
                    // including on each activation through OnActivate.
                    _clusterManager.SetDimension(DimensionType.CountFromAppStart, 1);
                    SelectedItem = HistoryViewModel;
                    break;
                default:
                    SelectedItem = null;
                    break;
            }
        }

        private GeneralViewModelBase _generalViewModel;
        public GeneralViewModelBase GeneralViewModel
        {
            get { return _generalViewModel; }
            set
            {
                if (Equals(_generalViewModel, value))
                    return;
                _generalViewModel = value;
                NotifyOfPropertyChange(() => GeneralViewModel);
            }
        }

        private PaymentsListViewModel _paymentsListViewModel;
        public PaymentsListViewModel PaymentsListViewModel
        {
            get { return _paymentsListViewModel; }
            set
            {
                if (Equals(_paymentsListViewModel, value))
                    return;
                _paymentsListViewModel = value;
                NotifyOfPropertyChange(() => PaymentsListViewModel);
            }
        }

        private HistoryViewModel _historyViewModel;
        public HistoryViewModel HistoryViewModel
        {
            get { return _historyViewModel; }
            set
            {
                if (Equals(_historyViewModel, value))
                    return;
                _historyViewModel = value;
                NotifyOfPropertyChange(() => HistoryViewModel);
            }
        }

        public MenuViewModel(IAuthService authService, IUserSettings userSettings, IWindowManager windowManager, 
            IClusterManager clusterManager, IContactsManager contactsManager, IEventAggregator eventAggregator,
            ITutorialService tutorialService, IAppConfigurations appConfiguration, IUserConfigurations userConfigurations, 
            ICrowdgiftingManager crowdgiftingManager, IMessageDialogService messageDialogService)
        {
            _authService = authService;
            _userSettings = userSettings;
            _windowManager = windowManager;
            _clusterManager = clusterManager;
            _contactsManager = contactsManager;
            _eventAggregator = eventAggregator;
            _tutorialService = tutorialService;
            _appConfiguration = appConfiguration;
            _userConfigurations = userConfigurations;
            _crowdgiftingManager = crowdgiftingManager;
            _messageDialogService = messageDialogService;
            _tokenSource = new CancellationTokenSource();
            // Personalized general view models are used only when personalization is enabled both
            // in app configuration and in the user's current setting; the current cluster then
            // decides between the one-card and the personalized variant.
            if (_appConfiguration.PersonalizationEnabled && _userSettings.PersonalizationIsEnabledCurent)
            {
                if (clusterManager.GetCurrentCluster().GetGeneralViewModelType() == GeneralViewModelType.OneCard)
                {
                    GeneralViewModel = IoC.Get<OneCardGeneralViewModel>();
                }
                else
                {
                    GeneralViewModel = IoC.Get<PersonalizedGeneralViewModel>();
                }
            }
            else
            {
                GeneralViewModel = IoC.Get<GeneralViewModel>();
            }
            PaymentsListViewModel = IoC.Get<PaymentsListViewModel>();
            HistoryViewModel = IoC.Get<HistoryViewModel>();
            // ConductWith ties the general view model's activation and deactivation to this one,
            // so it must run after GeneralViewModel is assigned; payments and history get no such
            // link, and history is activated by hand in OnActivate.
            GeneralViewModel.ConductWith(this);
        }

        /// <summary>
        /// Runs once: the StandInView is awaited before configuration is loaded, and the
        /// permissions load is awaited before the payments tab's crowdgifting values are read.
        /// </summary>
        protected override async void OnInitialize()
        {
            base.OnInitialize();
            if (DemoService.IsDemo)
                AnalyticsManager.SendEvent("Auth Demo Main Show");
            if (_appConfiguration.StandIsEnabled)
                await _windowManager.ShowViewAsync<StandInView>();
            _appConfiguration.LoadConfiguration();
            await _userConfigurations.LoadPermissions();
            var menuItem = PaymentsListViewModel;
            // Unread count and enablement are awaited one after the other and set on the payments
            // child, not on this view model.
            menuItem.CrowdgiftingUnreadCount = await _crowdgiftingManager.CrowdgiftingIncomingUnreadCount();
            menuItem.IsCrowdgiftingEnabled = await _crowdgiftingManager.CrowdgiftingCheckIsEnabled();
        }

        protected override async void OnActivate()
        {
            base.OnActivate();
            // Subscribing here and unsubscribing in OnDeactivate means back presses reach Handle
            // only while the menu is active.
            _eventAggregator.Subscribe(this);
            await _tutorialService.Show<MenuViewModel>(this);
            // The push client starts (or, when running, fetches) once the configuration names the push servers.
            IoC.Get<Jaltario.Common.Interfaces.IPushService>().Start();
            _contactsManager.GetContacts(true);
            // Re-selects the current tab with no swipe side, which resends its show analytics on
            // every activation before reloading it.
            SetSelectedItem(SelectedIndex, PrevElementSide.None);
            if (this.SelectedItem != null)
            {
                this.SelectedItem.Load(false, this._tokenSource.Token); 
                }
            
            // History is not conducted by this view model, so its lifecycle is driven here and in
            // OnDeactivate.
            HistoryViewModel.Activate();
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // Resets the scroll event counter for each activation; the accumulated delta and the
            // last offset are kept.
            _scrollCount = 0;
            HistoryViewModel.Deactivate();
            _eventAggregator.Unsubscribe(this);
        }

        /// <summary>
        /// Marks the back press handled first so other handlers skip it. In demo mode it ends the
        /// demo instead of asking; otherwise it shows a two-button dialog, and only the first
        /// button logs out.
        /// </summary>
        public async void Handle(BackPressedMessage message)
        {
            if (message.Args.Handled)
                return;
            message.Args.Handled = true;
            if (DemoService.IsDemo)
            {
                DemoService.EndDemoMode();
                return;
            }
            var result = await _messageDialogService.ShowDialog(LocalizeStrings.Get("Подтвердите выход из приложения"), LocalizeStrings.Get("Внимание!"), LocalizeStrings.Get("Выход"),
                LocalizeStrings.Get("Отмена"));
            if (result == DialogResult.Button1)
                _authService.Logout();
        }

        /// <summary>
        /// Cancelling must come before replacing the source so that loads still holding the old
        /// token stop; only the general and history children are cleaned further.
        /// </summary>
        public void Clean(CleaningState state)
        {
            _tokenSource.Cancel();
            _tokenSource = new CancellationTokenSource();
            GeneralViewModel.Clean(state);
            HistoryViewModel.Clean(state);
        }

        /// <summary>
        /// Each app bar handler forwards the click to the selected child only if it implements the
        /// matching interface; otherwise the click does nothing, including when no child is
        /// selected.
        /// </summary>
        public async void AppBarButtonMapClick()
        {
            if (SelectedItem is IAppBarMapable)
                ((IAppBarMapable)SelectedItem).AppBarButtonMapClick();
        }

        public async void AppBarButtonAlfClick()
        {
            if (SelectedItem is IAppBarAlfable)
                ((IAppBarAlfable)SelectedItem).AppBarButtonAlfClick();
        }

        public async void AppBarButtonProfileClick()
        {
            if (SelectedItem is IAppBarProfileable)
                ((IAppBarProfileable)SelectedItem).AppBarButtonProfileClick();
        }

        public async void AppBarButtonSearchClick()
        {
            if (SelectedItem is IAppBarSearcheable)
                ((IAppBarSearcheable)SelectedItem).AppBarButtonSearchClick();
        }

        public async void AppBarButtonRefreshClick()
        {
            if (SelectedItem is IAppBarRefreshable)
                ((IAppBarRefreshable)SelectedItem).AppBarButtonRefreshClick();
        }
    }
}
