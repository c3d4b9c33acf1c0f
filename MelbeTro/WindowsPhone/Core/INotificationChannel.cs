/*
 * Contract for a push channel exposing its URI, readiness and incoming notifications.
 */
using System;

namespace MelbeTro.WindowsPhone.Core
{
    public interface INotificationChannel
    {
        string Uri { get; }
        bool IsReady { get; }

        event Action<PushNotification> NotificationReceived;        
        event Action ChannelReady;
    }
}
