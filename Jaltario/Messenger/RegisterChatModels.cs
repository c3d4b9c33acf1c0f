/*
 * Small carrier classes for chat results. SendResult pairs an event with its error, and
 * NewEventsMessage wraps one or more events. The three empty classes carry no data, so only their
 * type conveys anything.
 */
using System.Collections.Generic;
using Jaltario.Messenger;

namespace Jaltario.Messenger
{
    public class SendResult
    {
        public ChatEvent SendingEvent { get; }
        public ChatErrorType Error { get; }

        public SendResult(ChatEvent sendingEvent, ChatErrorType error)
        {
            SendingEvent = sendingEvent;
            Error = error;
        }
    }

    public class NewEventsMessage
    {
        public IEnumerable<ChatEvent> Events { get; }

        public NewEventsMessage(IEnumerable<ChatEvent> events)
        {
            Events = events;
        }

        /// <summary>
        /// Wraps the single event in a one-element array, so consumers enumerate Events the same
        /// way in both cases.
        /// </summary>
        public NewEventsMessage(ChatEvent chatEvent)
        {
            Events = new[]
            {
                chatEvent
            };
        }
    }

    public class RegisterChatFailedMessage
    {
        
    }

    public class MessengerRatingReadyMessage
    {

    }

    public class RegistrationErrorMessage
    {

    }
}
