/*
 * Init takes a registration type, and SendAnalyticsEvent reports an EventId with its Behavior
 * outcome.
 */
using System;

namespace Jaltario.Messenger
{
    public interface IMessengerAnalytics
    {
        // Инициализация аналитики
        void Init(Type registrationType);

		void SendAnalyticsEvent(EventId eventId, Behavior behavior);
    }
}
