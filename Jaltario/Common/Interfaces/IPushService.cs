using System.Collections.ObjectModel;
using Jaltario.Core.Interfaces;

namespace Jaltario.Common.Interfaces
{
    /// <summary>
    /// Handles the push list and unread count; as an ICleanable it is cleared with the session.
    /// </summary>
    public interface IPushService : ICleanable
    {
        /// <summary>
        /// Сообщения, отображаемые в списке
        /// </summary>
        ObservableCollection<IPushViewListItem> PushToView { get; set; }

        /// <summary>
        /// Количество непрочитанных сообщений
        /// </summary>
        int UnreadCount { get; set; }

        #region Инициализация

        /// <summary>
        /// Старт сервиса
        /// </summary>
        void Start();

        /// <summary>
        /// Подготавливает сообщения чтобы отобразить в списке
        /// </summary>
        void PrepareMassages();

        /// <summary>
        /// Отключение работы сервиса
        /// </summary>
        void Stop();

        /// <summary>
        /// Обработка полностью сброшена
        /// </summary>
        void Reset();

        /// <summary>
        /// Пометить все сообщения как прочитанные
        /// </summary>
        void MarkAsReadMessages();

        /// <summary>
        /// Временный метод для старта процесса авторизации
        /// </summary>
        void LaunchAuthState(string MGUID, string pin, bool isAfterRegistration);

        /// <summary>
        /// Handles a raw push that belongs to the chat.
        /// </summary>
        void ProcessMessengerPush(string message);

        #endregion Инициализация

        /// <summary>
        /// Пуши включены
        /// </summary>
        bool IsPushEnabled { get; }

        /// <summary>
        /// Пользователь авторизован
        /// </summary>
        bool IsLogined { get; set; }

        /// <summary>
        /// Обработка сообщения произведена
        /// </summary>
        bool IsReseting { get; set; }

        /// <summary>
        /// Whether the service is running at the moment.
        /// </summary>
        bool Activated { get; }

        /// <summary>
        /// Для перехода по нотификации
        /// </summary>
        string NavigatingMessageId { get; set; }

        /// <summary>
        /// Для перехода по нотификации
        /// </summary>
        bool IsNavigatingToPush { get; set; }

        /// <summary>
        /// Было ли приложение стартован нотификацией
        /// </summary>
        bool AppStartByPush { get; set; }

        /// <summary>
        /// Обрабатывает переходы из пушей
        /// </summary>
        /// <param name="messageId"></param>
        void ProcessNavigationsFromDbPush(string messageId);

        /// <summary>
        /// Обрабатывает переходы из пушей
        /// </summary>
        /// <param name="push"></param>
        void ProcessNavigationsFromPush(IPushViewListItem push);
    }
}
