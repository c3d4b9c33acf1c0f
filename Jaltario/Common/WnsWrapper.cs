/*
 * Adapts the base WNS push client for the app. Both constructors pass a fixed client key, and the
 * overrides turn saved messages and token changes into .NET events that other code can subscribe
 * to. WnsLogger sends the client's log calls to the app log.
 */
using System;
using Windows.Networking.PushNotifications;
using JetBrains.Annotations;
using MelbeTro.WindowsPhone.WNS;
using Jaltario.Core;

namespace Jaltario.Common
{
    public class WnsWrapper : WnsPushClient
    {
        /// <summary>
        /// Defaults to a logger that discards everything, and assigning a WnsLogger instance routes
        /// the client's output to the app log.
        /// </summary>
        protected override melbeTro.Core.Interfaces.ILogger Logger { get; set; } =
            new melbeTro.Core.DefaultImplementations.EmptyLogger();

        public WnsWrapper(PushNotificationChannel channel, string pushServerUri,
            string appPackage, bool isLocationEnable, string customDeviceId = null)
            : base(channel, pushServerUri, "<PUSH_CLIENT_KEY>", appPackage, isLocationEnable, customDeviceId)
        {
        }

        /// <summary>
        /// Takes several push servers as a string-to-string map instead of a single URI. Everything
        /// else matches the first constructor.
        /// </summary>
        public WnsWrapper(PushNotificationChannel channel, System.Collections.Generic.Dictionary<string, string> pushServers,
            string appPackage, bool isLocationEnable, string customDeviceId = null)
            : base(channel, pushServers, "<PUSH_CLIENT_KEY>", appPackage, isLocationEnable, customDeviceId)
        {
        }

        public override void OnNotificationReceived(MelbeTro.WindowsPhone.Core.PushNotification notification)
        {
            base.OnNotificationReceived(notification);

            // These are set after the base handler has run, so they are the values the
            // notification holds when this method returns.
            notification.RemoveFromActionCenter = true;
            notification.SuppressPopup = true;
        }

        public event EventHandler<SaveMessagesEventArgs> SaveMessagesEvent;

        /// <summary>
        /// Hands the messages to subscribers and returns true without checking whether any handler
        /// stored them.
        /// </summary>
        public override bool OnSave(melbeTro.Core.MelbeTroMessage[] messages)
        {
            SaveMessagesEvent.SafeRaise(this, new SaveMessagesEventArgs(messages));
            return true;
        }

        public event EventHandler<SecurityTokenChangedEventArgs> SecurityTokenChangedEvent;

        public override void OnSecurityTokenChanged(string token)
        {
            SecurityTokenChangedEvent.SafeRaise(this, new SecurityTokenChangedEventArgs(token));
        }
    }

    /// <summary>
    /// Tags are ignored, and both error overloads also log at debug level. Only the mfms_debug or
    /// mfms_error prefix tells the two kinds of entry apart.
    /// </summary>
    public class WnsLogger : melbeTro.Core.Interfaces.ILogger
    {
        public void Debug(string message, [CanBeNull] string tag = null)
        {
            Core.Services.Log.Debug($"mfms_debug: {message}");
        }

        public void Error(string message, [CanBeNull] string tag = null)
        {
            Core.Services.Log.Debug($"mfms_error: {message}");
        }

        public void Error(string message, [CanBeNull] Exception exception, [CanBeNull] string tag = null)
        {
            Core.Services.Log.Debug($"mfms_error: {message}", exception);
        }
    }

    public class SaveMessagesEventArgs : EventArgs
    {
        public melbeTro.Core.MelbeTroMessage[] Messages { get; }

        public SaveMessagesEventArgs(melbeTro.Core.MelbeTroMessage[] messages)
        {
            Messages = messages;
        }
    }

    public class SecurityTokenChangedEventArgs : EventArgs
    {
        public string Token { get; }

        public SecurityTokenChangedEventArgs(string token)
        {
            Token = token;
        }
    }
}
