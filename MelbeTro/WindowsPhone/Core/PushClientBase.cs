/*
 * Connects a platform notification channel to one or more MelbeTro strategies and exposes
 * fire-and-forget operations on them. Both constructors subscribe to the channel's events, build
 * one client and strategy per push server (passing itself as settings and event handler), then
 * check readiness once. Incoming notifications go to the overridable OnNotificationReceived and
 * then trigger a message fetch routed by the notification's server. The public methods that call
 * the strategies queue the work with Task.Run and return without waiting or reporting errors;
 * subclasses must implement OnSave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using melbeTro.Core;
using melbeTro.Core.DefaultImplementations;
using melbeTro.Core.Interfaces;

namespace MelbeTro.WindowsPhone.Core
{
    public abstract class PushClientBase : IAlritiaStrategySettings, IAlritiaStrategyEventHandler
    {
        public static readonly string UserAgent = "windowsphone-push-client/1.0";
        public static readonly string ContentType = "application/x-www-form-urlencoded";

        private readonly MelbeTroStrategyCollection _melbeTroStrategy;
        private readonly IEnvoirmentInfo _windowsPhoneEnvoirmentInfo;
        private readonly INotificationChannel _notificationChannel;
        /// <summary>
        /// Read by the constructors while building senders, clients and strategies, so those
        /// objects capture whatever this returns during base construction.
        /// </summary>
        protected virtual ILogger Logger { get; set; } = new EmptyLogger();

        protected PushClientBase(INotificationChannel notificationChannel, string pushServerUri, string providerUid, 
            string appPackage, bool isLocationEnabled, IEnvoirmentInfo envoirmentInfo, 
            ILocalStorage localStorage, ILocationProvider locationProvider)
        {
            ProviderUid = providerUid;
            AppPackage = appPackage;
            IsLocationEnabled = isLocationEnabled;
            _windowsPhoneEnvoirmentInfo = envoirmentInfo;
            _notificationChannel = notificationChannel;
            _notificationChannel.ChannelReady += NotificationChannelOnChannelCheckReady;
            _notificationChannel.NotificationReceived += OnNotificationReceivedEventHandler;
            var pushClient = new MelbeTroClient(pushServerUri, 
                new HttpRequestSender(Logger), new JsonDeserializer(), 
                new HttpRequestBuilder(UserAgent, ContentType), Logger);

            // Registering the lone server under the empty-string key means routed GetMessages
            // calls always fall back to broadcasting to this one strategy.
            _melbeTroStrategy = new MelbeTroStrategyCollection(new[]
            {
                new
                    KeyValuePair<string, IMelbeTroStrategy>(string.Empty,
                        new MelbeTroStrategy(pushClient,
                        new SecurityTokenBuilder(_windowsPhoneEnvoirmentInfo, null), localStorage, this, this, locationProvider, Logger))
            });

            // Registers the URI at once if the channel is already ready; otherwise registration
            // waits for ChannelReady.
            NotificationChannelOnChannelCheckReady();
        }

        protected PushClientBase(INotificationChannel notificationChannel, KeyValuePair<string, string>[] pushServersMap, string providerUid,
            string appPackage, bool isLocationEnabled, IEnvoirmentInfo envoirmentInfo,
            ILocalStorage localStorage, ILocationProvider locationProvider)
        {
            ProviderUid = providerUid;
            AppPackage = appPackage;
            IsLocationEnabled = isLocationEnabled;
            _windowsPhoneEnvoirmentInfo = envoirmentInfo;
            _notificationChannel = notificationChannel;
            _notificationChannel.ChannelReady += NotificationChannelOnChannelCheckReady;
            _notificationChannel.NotificationReceived += OnNotificationReceivedEventHandler;

            // Builds one client and strategy per map entry: the key is the server name matched
            // against PushNotification.PushServer, the value is that server's URI.
            _melbeTroStrategy = new MelbeTroStrategyCollection(pushServersMap
                .Select(kvp =>
                {
                    var pushClient = new MelbeTroClient(kvp.Value,
                        new HttpRequestSender(Logger), new JsonDeserializer(), new HttpRequestBuilder(UserAgent, ContentType), Logger);

                    return new KeyValuePair<string, IMelbeTroStrategy>(kvp.Key, 
                        new MelbeTroStrategy(pushClient,
                        new SecurityTokenBuilder(_windowsPhoneEnvoirmentInfo, null), localStorage, this, this, locationProvider, Logger));
                }).ToArray());

            NotificationChannelOnChannelCheckReady();
        }

        public string ProviderUid { get; private set; }

        public string AppPackage { get; private set; }

        public bool IsLocationEnabled { get; private set; }

        public string DeviceUid
        {
            get { return this._windowsPhoneEnvoirmentInfo.DeviceUniqueId; }
        }

        private void NotificationChannelOnChannelCheckReady()
        {
            if (_notificationChannel.IsReady)
            {
                // Runs on the thread pool with the channel's current URI; the collection swallows
                // per-strategy failures, so no error surfaces here.
                Task.Run(() => _melbeTroStrategy.SetRegistrationId(_notificationChannel.Uri));
            }
        }

        /// <summary>
        /// Example: a notification with PushServer "b" and SessionKey "k" first reaches
        /// OnNotificationReceived, then fetches from server b with "k"; an empty SessionKey is
        /// passed on as null.
        /// </summary>
        private void OnNotificationReceivedEventHandler(PushNotification notification)
        {
            var sessionKey = notification.SessionKey;
            // Exceptions from the overridable hook are swallowed so a faulty subclass handler
            // cannot block the message fetch below.
            try
            {
                this.OnNotificationReceived(notification);
            }
            catch (Exception)
            {
            }

            if (!string.IsNullOrEmpty(sessionKey))
            {
                this.GetMessages(sessionKey, notification.PushServer);
            }
            else
            {
                this.GetMessages(null, notification.PushServer);    
            }
        }

        /// <summary>
        /// Null is the default; the value is forwarded unchanged to every strategy.
        /// </summary>
        public void SetUserHash(string userHash = null)
        {
            Task.Run(() => this._melbeTroStrategy.SetUserHash(userHash));
        }

        public void ResetNewMessageCounter()
        {
            Task.Run(() => this._melbeTroStrategy.ResetNewMessageCounter());
        }

        private void GetMessages(string sessionKey, string pushServer)
        {
            Task.Run(() => this._melbeTroStrategy.GetMessages(sessionKey, pushServer));
        }

        public void SetSubscriptionStatus(bool status)
        {
            Task.Run(() => this._melbeTroStrategy.SetSubscriptionStatus(status));
        }

        public void NotifyMessagesRead(string[] readMessages)
        {
            Task.Run(() => this._melbeTroStrategy.NotifyMessagesRead(readMessages));
        }

        /// <summary>
        /// Fetches without a session key from every server, unlike the routed private overload used
        /// for notifications.
        /// </summary>
        public void GetMessages()
        {
            Task.Run(() => this._melbeTroStrategy.GetMessages(null));
        }

        public virtual void OnNotificationReceived(PushNotification notification)
        {
        }

        /// <summary>
        /// Implemented by the concrete client; the strategies receive this object as their event
        /// handler.
        /// </summary>
        public abstract bool OnSave(MelbeTroMessage[] messages);

        /// <summary>
        /// Default no-op; override to react when a new security token is reported.
        /// </summary>
        public virtual void OnSecurityTokenChanged(string token)
        {
        }

        public virtual void OnUserHashRequired()
        {
        }
    }
}
