using System;
using Jaltario.Common;

namespace Jaltario.Messenger
{
    /// <summary>
    /// События чата с оператором в аналитике. Each event is named after the chat class that
    /// initialised it, the event and its outcome.
    /// </summary>
    public class MessengerAnalytics : IMessengerAnalytics
    {
        private readonly IAnalyticsManager _analyticsManager;
        private string _source = "Messenger";

        public MessengerAnalytics(IAnalyticsManager analyticsManager)
        {
            _analyticsManager = analyticsManager;
        }

        public void Init(Type registrationType)
        {
            _source = registrationType?.Name ?? _source;
        }

        public void SendAnalyticsEvent(EventId eventId, Behavior behavior)
        {
            _analyticsManager
                .WithParam("Source", _source)
                .WithParam("Behavior", behavior.ToString())
                .SendEvent($"Messenger {eventId}");
        }
    }
}
