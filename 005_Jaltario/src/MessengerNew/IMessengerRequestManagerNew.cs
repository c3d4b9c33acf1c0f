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
