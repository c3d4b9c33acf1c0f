/*
 * Wraps one chat event for display, copying its fields once in the constructor. Only the server
 * message id and the client state can change afterwards. Their setters notify bindings only when
 * the value differs, so updating a message once the server answers refreshes just those two
 * properties.
 */
using System;
using Caliburn.Micro;
using Jaltario.Api.MessengerNew;
using Jaltario.MessengerNew;

namespace Jaltario.Pages.MessengerNew.ItemViewModels
{
    /// <summary>
    /// Сообщение в ленте чата. Серверный id и статус меняются, когда сервер подтверждает сообщение.
    /// </summary>
    public class MessageViewModel : PropertyChangedBase
    {
        private readonly IMessengerManagerNew _messengerManager;
        /// <summary>
        /// Backing fields of the two properties that can change after construction; every other
        /// value is read-only.
        /// </summary>
        private long _serverMessageId;
        private MessageStatus _clientState;

        public MessageViewModel(ChatEventNew chatEvent, IMessengerManagerNew messengerManager)
        {
            _messengerManager = messengerManager;

            Message = chatEvent.Message;
            MessageType = chatEvent.MessageType;
            OwnerType = chatEvent.OwnerType;
            DialogId = chatEvent.DialogId;
            ClientMessageId = chatEvent.ClientMessageId;
            _serverMessageId = chatEvent.ServerMessageId;
            _clientState = chatEvent.ClientState;
            ServerState = chatEvent.ServerState;
            // TimeOrigin holds seconds since 1970 (UTC).
            DateTime = DateTimeOffset.FromUnixTimeSeconds(chatEvent.TimeOrigin).LocalDateTime;
        }

        public string Message { get; }

        public MessengerMessageType MessageType { get; }

        public MessageOwnerType OwnerType { get; }

        public long DialogId { get; }

        public long ClientMessageId { get; }

        public DateTime DateTime { get; }

        public MessageStatus ServerState { get; }

        /// <summary>
        /// Raises PropertyChanged through Caliburn's expression overload, so the property name is
        /// checked at compile time.
        /// </summary>
        public long ServerMessageId
        {
            get { return _serverMessageId; }
            set
            {
                if (_serverMessageId == value)
                    return;
                _serverMessageId = value;
                NotifyOfPropertyChange(() => ServerMessageId);
            }
        }

        public MessageStatus ClientState
        {
            get { return _clientState; }
            set
            {
                // The same equality guard as ServerMessageId, so assigning the status the message
                // already has raises nothing.
                if (_clientState == value)
                    return;
                _clientState = value;
                NotifyOfPropertyChange(() => ClientState);
            }
        }
    }
}
