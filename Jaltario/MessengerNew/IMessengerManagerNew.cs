using System;

namespace Jaltario.MessengerNew
{
    /// <summary>
    /// Менеджер чата.
    /// </summary>
    public interface IMessengerManagerNew : IMessengerMessagePublisher
    {
        /// <summary>
        /// The conversation id is held as a long.
        /// </summary>
        long CurrentConversationId { get; }

        /// <summary>
        /// Profile is defined in Api.MessengerNew.
        /// </summary>
        Api.MessengerNew.Profile CurrentProfile { get; }

        /// <summary>
        /// Starts or opens the conversation for the given phone number.
        /// </summary>
        void InitConversation(string phoneNumber);

        /// <summary>
        /// Sends text to the current dialog.
        /// </summary>
        void SendMessageToDialog(string message);

        /// <summary>
        /// Sends a status update for a received message.
        /// </summary>
        void UpdateMessageStatus(ChatMessage<ChatMessageData> message);

        /// <summary>
        /// Sends the UFS session id into the chat.
        /// </summary>
        void SendUfsSessionId();

        System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<Api.MessengerNew.ChatEventNew>> GetLocalMessages();

        System.Threading.Tasks.Task<MessengerAuthState> InitChat();

        void SaveMessage(Api.MessengerNew.ChatEventNew message);
    }

    /// <summary>
    /// Интерфейс тригерящий публичные евенты для других компонентов
    /// </summary>
    public interface IMessengerMessagePublisher
    {
        /// <summary>
        /// Событие вызываемое после создания локального сообщения
        /// </summary>
        event EventHandler<Api.MessengerNew.CreateMessage> LocalUserMessageCreated;

        /// <summary>
        /// Событие оповещающее о получении  даты последнего входа
        /// </summary>
        event EventHandler<Api.MessengerNew.HistoryMessage> HistoryMessagesReceived;

        /// <summary>
        /// События оповещающее об изменении статуса сообщения. 
        /// </summary>
        event EventHandler<MessageStatusUpdated> MessageStatusUpdated;

        /// <summary>
        /// Событие оповещающее об успешной отправке клиентского сообщения.
        /// </summary>
        event EventHandler<ClientMessage<string>> ClientMessageSended;

        /// <summary>
        /// Событие оповещающее о получении текстового сообщения
        /// </summary>
        event EventHandler<ChatMessage<ChatMessageData>> TextMessageReceived;

        /// <summary>
        /// Событие оповещающее об ошибке обновления токена чата.
        /// </summary>
        event EventHandler UpdateTokenError;
    }
}
