using System;
using Jaltario.Api.MessengerNew;

namespace Jaltario.MessengerNew
{
    /// <summary>
    /// Интерфейс для работы с апи
    /// </summary>
    public interface IMessengerRequestManagerNew : IMessengerMessagePublisher
    {
        /// <summary>
        /// Acknowledges a received message.
        /// </summary>
        void ConfirmMessage(string reciveMessage);

        System.Threading.Tasks.Task<MessengerAuthState> Registration();

        System.Threading.Tasks.Task<bool> SendMessengerMessage<T>(T data, MessengerApiMethod requestMessengerApiMethod);

        System.Threading.Tasks.Task<ClientMessage<T>> SendUserMessage<T>(T message, int userId, long conversatinoId, long messageId);

        System.Threading.Tasks.Task SendUfsSessionIdMessage(int userId, long conversationId, long messageId);

        /// <summary>
        /// Событие оповещающее о получении  профиля
        /// </summary>
        event EventHandler<Profile> ProfileReceived;

        /// <summary>
        /// Событие оповещающее о создании диалога
        /// </summary>
        event EventHandler<CreateDialogResponse> DialogCreated;

        /// <summary>
        /// Событие оповещающее о существующих конверсейшнов
        /// </summary>
        event EventHandler<Conversations> ConversationsReceived;

        /// <summary>
        /// Событие оповещающее об ошибке отправки клиентского сообщения.
        /// </summary>
        event EventHandler<ClientMessage<string>> UserMessageNotSend;
    }
}
