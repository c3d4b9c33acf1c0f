using System;
using System.Collections.Generic;
using System.Linq;
using MelbeTro.WindowsPhone.Core;
using melbeTro.Core.DefaultImplementations;
using melbeTro.Core.Interfaces;
using Newtonsoft.Json.Linq;
using Windows.Networking.PushNotifications;
using Windows.Security.Cryptography;
using Windows.Storage;
using Windows.System.Profile;

namespace MelbeTro.WindowsPhone.WNS
{
    /// <summary>
    /// Push client over a Windows notification channel: the channel uri is the registration id,
    /// the device id comes from the hardware token (or the id the app passes), and the client's
    /// own values live in a container of the local settings.
    /// </summary>
    public abstract class WnsPushClient : PushClientBase
    {
        protected WnsPushClient(PushNotificationChannel channel, string pushServerUri, string providerUid,
            string appPackage, bool isLocationEnabled, string customDeviceId = null)
            : base(new WnsNotificationChannel(channel), pushServerUri, providerUid, appPackage, isLocationEnabled,
                new WnsEnvoirmentInfo(customDeviceId), new WnsLocalStorage(), new EmptylocationProvider())
        {
        }

        protected WnsPushClient(PushNotificationChannel channel, Dictionary<string, string> pushServers, string providerUid,
            string appPackage, bool isLocationEnabled, string customDeviceId = null)
            : base(new WnsNotificationChannel(channel), pushServers.ToArray(), providerUid, appPackage, isLocationEnabled,
                new WnsEnvoirmentInfo(customDeviceId), new WnsLocalStorage(), new EmptylocationProvider())
        {
        }
    }

    /// <summary>
    /// A WNS channel is handed over already open, so it is ready as soon as it has a uri. A raw
    /// notification carries a JSON object of strings; its "sessionKey" and "pushServer" entries
    /// say where to fetch the messages from.
    /// </summary>
    public class WnsNotificationChannel : INotificationChannel
    {
        private readonly PushNotificationChannel _channel;

        public WnsNotificationChannel(PushNotificationChannel channel)
        {
            _channel = channel;
            if (_channel != null)
            {
                _channel.PushNotificationReceived += OnPushNotificationReceived;
            }
        }

        public string Uri => _channel?.Uri;

        public bool IsReady => !string.IsNullOrEmpty(_channel?.Uri);

        public event Action<PushNotification> NotificationReceived;

        public event Action ChannelReady;

        private void OnPushNotificationReceived(PushNotificationChannel sender, PushNotificationReceivedEventArgs args)
        {
            var payload = args.NotificationType == PushNotificationType.Raw ? ReadPayload(args.RawNotification?.Content) : null;
            string sessionKey = null;
            string pushServer = null;
            payload?.TryGetValue("sessionKey", out sessionKey);
            payload?.TryGetValue("pushServer", out pushServer);

            var notification = new PushNotification(sessionKey, pushServer, payload);
            NotificationReceived?.Invoke(notification);

            // The app's handler decides whether the system shows the notification.
            args.Cancel = notification.SuppressPopup;
        }

        private static Dictionary<string, string> ReadPayload(string content)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                return null;
            }

            try
            {
                return JObject.Parse(content).Properties().ToDictionary(p => p.Name, p => p.Value.Type == JTokenType.Null ? null : p.Value.ToString());
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }
    }

    public class WnsEnvoirmentInfo : IEnvoirmentInfo
    {
        private readonly string _customDeviceId;
        private string _deviceUniqueId;

        public WnsEnvoirmentInfo(string customDeviceId = null)
        {
            _customDeviceId = customDeviceId;
        }

        public string DeviceUniqueId
        {
            get
            {
                if (!string.IsNullOrEmpty(_customDeviceId))
                {
                    return _customDeviceId;
                }

                return _deviceUniqueId ?? (_deviceUniqueId = CryptographicBuffer.EncodeToHexString(HardwareIdentification.GetPackageSpecificToken(null).Id));
            }
        }
    }

    /// <summary>
    /// Values of the push client in the "melbeTro" container of the local settings.
    /// </summary>
    public class WnsLocalStorage : ILocalStorage
    {
        private const string ContainerName = "melbeTro";

        private readonly ApplicationDataContainer _container =
            ApplicationData.Current.LocalSettings.CreateContainer(ContainerName, ApplicationDataCreateDisposition.Always);

        public string PushAddress
        {
            get { return GetValue(nameof(PushAddress)); }
            set { SetValue(nameof(PushAddress), value); }
        }

        public string UserHash
        {
            get { return GetValue(nameof(UserHash)); }
            set { SetValue(nameof(UserHash), value); }
        }

        public string PendingMessagesReceived
        {
            get { return GetValue(nameof(PendingMessagesReceived)); }
            set { SetValue(nameof(PendingMessagesReceived), value); }
        }

        public string GetValue(string key)
        {
            object value;
            return _container.Values.TryGetValue(key, out value) ? value as string : null;
        }

        public void SetValue(string key, string value)
        {
            if (value == null)
            {
                _container.Values.Remove(key);
            }
            else
            {
                _container.Values[key] = value;
            }
        }
    }
}
