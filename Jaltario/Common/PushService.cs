using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Collections.ObjectModel;
using Windows.ApplicationModel;
using Windows.Networking.PushNotifications;
using Windows.UI.Notifications;
using Jaltario.Common.Configuration;
using Caliburn.Micro;
using MelbeTro.WindowsPhone.Core;
using MelbeTro.WindowsPhone.WNS;
using MelbeTro.WindowsPhone.Core.Messages;
using melbeTro.Core;
using Jaltario.Common.Db;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Yandex.Metrica;
using Jaltario.Strings;
using Jaltario.Components;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using Jaltario.Pages;
using Jaltario.Push;
using Jaltario.Utils;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Profile;
using MelbeTro.WindowsPhone.WNS.Mfms;

namespace Jaltario.Common
{
	public class PushService : Jaltario.Common.Interfaces.IPushService, Jaltario.Core.Interfaces.ICleanable
	{
		private readonly IAdvancedNavigationService _navigationService;
        private readonly IAppInfo _appInfo;
        private readonly Jaltario.Common.Configuration.IAppConfigurations _appConfiguratons;
	    private readonly IAnalyticsManager _analyticsManager;
        private PushNotificationChannel _channel;
        private readonly IPushDataSource _pushDataSource;
        private readonly ILocalPushDataSource _localPushDataSource;
        private readonly String _appPackage = "YOUR_PUSH_APP_PACKAGE";
        private WnsWrapper _wrapper;
		private readonly IPushManager _pushManager;
		private readonly IUserSettings _userSettings;
		private readonly IUserConfigurations _userConfigurations;
        private readonly IEventAggregator _eventAggregator;
        private readonly ToastNotifier _toastNotifier;
        private readonly IAppSettings _appSettings;
        private List<IDbPush> _allDbPushes;

        public bool Activated { get; private set; }
        public bool IsLogined { get; set; }
        private bool _needToMarkAsRead = true;
        public bool IsReseting { get; set; }
        public bool IsPushEnabled { get { return _userSettings.IsPushEnabled;} }
        public ObservableCollection<IPushViewListItem> PushToView { get; set; }

	    private int _unreadCount;
        public int UnreadCount
	    {
	        get { return _unreadCount; }
            set
            {
                if (_unreadCount == value)
                {
                    return;
                }
                _unreadCount = value;
                _eventAggregator.PublishOnUIThread(new PushUnreadCountMessage(value));
            }
	    }

        public string NavigatingMessageId { get; set; }
        public bool IsNavigatingToPush { get; set; }
        public bool AppStartByPush { get; set; }
        private long _startTimeTicks { get; set; }

        public PushService(IAdvancedNavigationService navigationService,
			IAppInfo appInfo,
			IPushManager pushManager,
			IUserSettings userSettings,
            IUserConfigurations userConfigurations,
            IPushDataSource pushDataSource,
            ILocalPushDataSource localPushDataSource,
            IEventAggregator eventAggregator,
            IAnalyticsManager analyticsManager,
            IAppConfigurations appConfigurations,
            IAppSettings appSetting)
		{
            _navigationService = navigationService;
            _userSettings = userSettings;
            _userConfigurations = userConfigurations;
            _pushDataSource = pushDataSource;
            _localPushDataSource = localPushDataSource;
            _analyticsManager = analyticsManager;
            _pushManager = pushManager;
			_appInfo = appInfo;
            _eventAggregator = eventAggregator;
            _appConfiguratons = appConfigurations;
            _appSettings = appSetting;
            _toastNotifier = ToastNotificationManager.CreateToastNotifier();
            PushToView = new ObservableCollection<IPushViewListItem>();
            PrepareToView();
		}

		public async void Start()
		{
		    if (Activated && _wrapper!=null){
		        try
		        {
		            _wrapper.GetMessages();
		        }
		        catch
		        { }
		        return;
		    }
		    try{

		    if (_channel==null)
                _channel = await PushNotificationChannelManager.CreatePushNotificationChannelForApplicationAsync();
		        if (_wrapper != null)
		        {
		            _wrapper.SaveMessagesEvent -= SaveMessagesEvent;
		            _wrapper.SecurityTokenChangedEvent -= SecurityTokenChangedEvent;
		        }

                var push = _appConfiguratons.GetPushPlatforms();
		        if (!push.Any())
		        {
                    return;
		        }
		        _wrapper = new WnsWrapper(_channel, push, _appPackage,false,_appInfo.DeviceIdString);
		        _wrapper.SaveMessagesEvent += SaveMessagesEvent;
		        _wrapper.SecurityTokenChangedEvent += SecurityTokenChangedEvent;
                Activated = true;
                _startTimeTicks = DateTime.UtcNow.Ticks;
		        _wrapper.GetMessages();
		    }
		    catch (Exception e)
		    {
                Activated = false;
		        Log.Error("PushService did not start", e);
		    }
		}

        public void PrepareMassages()
	    {
	        if (Activated)
	        {
                _wrapper?.GetMessages();
            }
	    }
		public void Stop()
		{
            if (_wrapper!=null)
            {
                _wrapper.SaveMessagesEvent -= SaveMessagesEvent;
                _wrapper.SetSubscriptionStatus(false);
            }
            try
            {
                _channel?.Close();
            }
		    finally
            {
		        _channel = null;
            }
		    Activated = false;
		}

        private async void SecurityTokenChangedEvent(object sender, SecurityTokenChangedEventArgs e)
		{
            if (IsLogined && await _pushManager.UpdateSecurityToken(e.Token))
            {
                try
                {
                    _userSettings.PushSecurityToken = e.Token;
                }
                catch
                { }
            }
		}

        private void SaveMessagesEvent(object sender, SaveMessagesEventArgs e)
		{
			var mesgs = e.Messages.OrderByDescending(p => p.SentAt).ToList();
            if (mesgs.Any())
			{
				SaveMessages(mesgs);
                PrepareToView();
			}
		}

	    private void SaveMessages(List<MelbeTroMessage> listMessages)
	    {
            var dbPushList = listMessages.Select(x =>
	        {
	            var dbPush = PushHelpers.CreateDbPushByMfmfNotification(x);
                _analyticsManager.WithParam("PushType", dbPush.NotificationType.ToString()).SendEvent("Push New Show");
                Execute.OnUIThreadAsync(() =>
                {
                    PushToView.Insert(0, new PushItemViewModel(dbPush));
                });
                return dbPush;
	        }).ToList();

            _allDbPushes?.AddRange(dbPushList);
            _needToMarkAsRead = true;
            _pushDataSource.InsertItemsAsync(dbPushList);

            if (IsNavigatingToPush)
	        {
                var dbPush =
                    dbPushList.FirstOrDefault(p => p.MessageId == NavigatingMessageId);
	            if (dbPush == null)
	            {
                    ProcessNavigationsFromDbPush(NavigatingMessageId);
	            }
	            else
	            {
                    ProcessNavigationsFromPush(dbPush);
	            }
	            return;
	        }
            ShowPushAsToast(dbPushList.FirstOrDefault());
	    }

        private void ShowPushAsToast(DbPush push)
        {
            var sentAtUniversalTime = push.SentAt.ToUniversalTime();
            if (sentAtUniversalTime.Ticks < _startTimeTicks)
            {
                return;
            }
            var localPush = new LocalPush(LocalPushType.Default, push.MessageId){Text1 = push.ShortMessage};
            ShowToastNotification(localPush);
        }

        private async void PrepareToView()
	    {
            if (IsReseting)
            {
                return;
            }
            _startTimeTicks = DateTime.UtcNow.Ticks;
	        if (_allDbPushes == null)
	        {
                _allDbPushes = new List<IDbPush>();
	            var dbPush = await _pushDataSource.GetAllPushes();
	            _allDbPushes.AddRange(dbPush);
                var localPushes = await _localPushDataSource.GetAllPushes();
	            _allDbPushes.AddRange(localPushes);
	        }

            PrepareList(_allDbPushes.OrderByDescending(p=>p.SentAt).ToList(), PushToView);
        }

        private void PrepareList(List<IDbPush> dbPushes, ObservableCollection<IPushViewListItem> pushesToView)
        {
            var currentDate = DateTime.MinValue.Date;

            var pushList = new List<IPushViewListItem>();
            var unreadCount = 0;
            foreach (var push in dbPushes)
            {
                if (push.SentAt.Date != currentDate.Date)
                {
                    var hp = new PushHelpObject { Text = push.SentAt.ToString("dd MMMM, yyyy") };
                    pushList.Add(hp);
                    currentDate = push.SentAt;
                }

                var dbPush = push as DbPush;
                if (dbPush != null)
                {
                    pushList.Add(new PushItemViewModel(dbPush));
                    if (!dbPush.IsRead)
                    {
                        unreadCount++;
                    }
                }
                var locPush = push as DbLocalPush;
                if (locPush != null)
                {
                    pushList.Add(new LocalPushItemViewModel(locPush));
                }
            }


            Execute.OnUIThread(() =>
            {
                try
                {
                    pushesToView.Clear();
                    foreach (var iPushViewListItem in pushList)
                    {
                        pushesToView.Add(iPushViewListItem);
                    }
                }
                catch
                {
                }
            });
            UnreadCount = unreadCount;
        }

        public async void MarkAsReadMessages()
        {
            if (!_needToMarkAsRead)
            {
                return;
            }

            _wrapper?.ResetNewMessageCounter();
            ToastNotificationManager.History.Clear();
            MarkAllDbPushesAsRead();
            await Task.Delay(3000);

            foreach (var pushItemViewModel in PushToView.OfType<PushItemViewModel>())
            {
                pushItemViewModel.DbPush.IsRead = true;
            }

            UnreadCount = 0;
            _needToMarkAsRead = false;
        }

        private async void MarkAllDbPushesAsRead()
        {
            var unreadPushes = new List<DbPush>();
            if (_allDbPushes != null)
            {
                foreach (var dbPush in _allDbPushes.OfType<DbPush>().Where(p => !p.IsRead))
                {
                    unreadPushes.Add(dbPush);
                }
            }

            _wrapper?.NotifyMessagesRead(unreadPushes.Select(x => x.MessageId).ToArray());
            await _pushDataSource.MarkAllRead();
        }

        public async void LaunchAuthState(string MGUID, string pin, bool isAfterRegistration)
	    {
			if (Activated)
			{
				await _userConfigurations.LoadPermissions();

			    if (isAfterRegistration)
			    {
			        await _pushManager.SetupNotificationsChannelToPush(true);
			    }
                if (_wrapper != null)
                {
                    IsLogined = true;
			        var userHash = CryptoHelper.ComputeMD5(MGUID + pin);
			        _wrapper.SetUserHash(userHash);
			        _wrapper.GetMessages();

			        await _pushManager.GetNotificationSettings();
			    }
			}
	    }

        public void ProcessNavigationsFromDbPush(string messageId = null)
	    {
            if (messageId != null)
            {
                NavigatingMessageId = messageId;
            }

            if (_allDbPushes == null)
	        {
	            return;
	        }

            var dbPush = _allDbPushes.FirstOrDefault(p => p.MessageId.Equals(NavigatingMessageId)) as DbPush;
            if (dbPush != null)
            {
                ProcessNavigationsFromPush(dbPush);
                return;
            }
            _wrapper?.GetMessages();
	    }

        public void ProcessNavigationsFromPush(IPushViewListItem push)
        {
            var pushItemViewModel = push as PushItemViewModel;
            if (pushItemViewModel == null)
            {
                return;
            }
            ProcessNavigationsFromPush(pushItemViewModel.DbPush);
        }

        private void ProcessNavigationsFromPush(DbPush push)
        {
            if (push == null)
	        {
                Log.Debug($"Cannot find Long Push with id = {NavigatingMessageId}");
                return;
	        }
            ToastNotificationManager.History.Clear();
            IsNavigatingToPush = false;
	        NavigatingMessageId = String.Empty;

	        if (AppStartByPush)
	        {
	            _analyticsManager.WithParam("PushType", push.NotificationType.ToString()).SendEvent("Push App Launch");
	        }

	        Execute.OnUIThread(() =>
	        {
	            switch (push.NotificationType)
	            {
	                case MfmNotificationType.OpenEntrance:
                        NavigationsFromEntrancePush();
                        break;
                    case MfmNotificationType.CrowdgiftingRequestNotification:
	                    NavigationsFromCrowdgiftingPush(push);
	                    break;
                    case MfmNotificationType.OpenDeposits:
	                    _navigationService.NavigateToMenuViewModel(2);
	                    break;
	                default:
                        _navigationService.NavigateToViewModel<PushListViewModel>();
	                    break;
	            }
	        });
	    }

        private void NavigationsFromEntrancePush()
        {
            if (IsLogined)
            {
                var alreadyInPushList = typeof(PushListViewModel);
                var viewType = ViewLocator.LocateTypeForModelType(alreadyInPushList, null, null);
                if (_navigationService.CurrentSourcePageType == viewType)
                {
                    return;
                }
                _navigationService.NavigateToViewModel<PushListViewModel>();
                
            }
            else
            {
                if (_navigationService.SourcePageType == typeof(MainPage))
                {
                    _eventAggregator.PublishOnUIThread(new GoToPushesListMessage());
                }
                else
                {
                    _navigationService
                        .For<MainViewModel>()
                        .WithParam(vm => vm.SelectedIndex, 1)
                        .Navigate();
                }
            }
        }

        private void NavigationsFromCrowdgiftingPush(DbPush push)
        {
            var message = PushHelpers.ConvertFullMessage(push.FullMessage);
            var attrib = message.Attributes;
            var parameter = new Jaltario.ViewModels.Payments.Crowdgifting.CrowdgiftingParameter() { CrowdgiftingId = attrib.Id, IsNavigatedFromPreLogin = !IsLogined };

            switch (attrib.SubType.Value)
            {
                case PushFullMessage.PushSubType.rejectRequest:
                case PushFullMessage.PushSubType.accumulatedRequest:
                case PushFullMessage.PushSubType.payRequest:
                    ProccessNavigateByPush<Jaltario.ViewModels.Payments.Crowdgifting.OutgoingDetailsCrowdgiftingViewModel>(parameter);
                    break;
                case PushFullMessage.PushSubType.createRequest:
					ProccessNavigateByPush<Jaltario.ViewModels.Payments.Crowdgifting.IncomingDetailsCrowdgiftingViewModel>(parameter);
                    break;
                case PushFullMessage.PushSubType.otherRequest:
					ProccessNavigateByPush<Jaltario.ViewModels.Payments.Crowdgifting.CrowdgiftingViewModel>(parameter);
                    break;
            }
        }

        private void ProccessNavigateByPush<T>(Jaltario.ViewModels.Payments.Crowdgifting.CrowdgiftingParameter parameter)
        {
            var currentView = typeof(T);
            var viewType = ViewLocator.LocateTypeForModelType(currentView, null, null);
            if (viewType != null)
            {
                if (_navigationService.CurrentSourcePageType == viewType)
                {
                    _navigationService
                       .NavigateToViewModelAndDeletePrevious<T>(parameter, null);
                    return;
                }
            }
            _navigationService.NavigateToViewModel<T>(parameter);
        }

        public async void ProcessMessengerPush(string message)
        {
            if(_userSettings.IsPushEnabled)
            {
                var aLocalPush = new LocalPush(LocalPushType.Messenger, null);
                aLocalPush.Text1 = message;

                var dbPush = new DbLocalPush
                {
                    MessageId = aLocalPush.Id,
                    ShortMessage = aLocalPush.Text1,
                    SentAt = DateTime.Now
                };
                _allDbPushes?.Add(dbPush);
                _needToMarkAsRead = true;
                await _localPushDataSource.InsertItemAsync(dbPush);

                ShowToastNotification(aLocalPush);

                var localPushItemViewModel = new LocalPushItemViewModel(dbPush);

                Execute.OnUIThread(() =>
                {
                    PushToView.Insert(0, localPushItemViewModel);
                });
            }
        }

        private void ShowToastNotification(LocalPush push)
        {
            var toast = new ToastNotification(push.GetContent());
            _toastNotifier.Show(toast);
        }

        public void Clean(CleaningState state)
		{
            if (state >= CleaningState.Logout)
            {
                IsLogined = false;
            }

			if (state >= CleaningState.TotalReset)
			{
				Reset();
			}
		}

        public void Reset()
        {
			IsLogined = false;
			Stop();

            UnreadCount = 0;
            PushToView?.Clear();

            _pushDataSource?.Reset();
            _localPushDataSource?.Reset();
            _allDbPushes = null;
            IsReseting = false;
        }

    }
}
