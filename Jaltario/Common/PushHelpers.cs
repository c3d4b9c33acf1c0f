using System;
using System.Globalization;
using Jaltario.Common.Db;
using Jaltario.Core;
using Jaltario.Core.Services;
using melbeTro.Core;

namespace Jaltario.Common
{
    /// <summary>
    /// Сообщения push-сервера: разбор полного текста и запись в базу.
    /// </summary>
    public static class PushHelpers
    {
        /// <summary>
        /// A received message as it is stored. The full message is the XML of PushFullMessage; its
        /// text and notification type are taken from it when it parses, else the short text and
        /// OtherNotify stand in.
        /// </summary>
        public static DbPush CreateDbPushByMfmfNotification(MelbeTroMessage message)
        {
            var fullMessage = ConvertFullMessage(message.FullMessage);
            var notificationType = fullMessage?.Parameters?.NotificationType;

            return new DbPush
            {
                MessageId = message.MessageId,
                ShortMessage = message.ShortMessage,
                FullMessage = message.FullMessage,
                FullMessageText = fullMessage?.Text ?? message.ShortMessage,
                NotificationType = notificationType != null && notificationType.HasValue ? notificationType.Value : MfmNotificationType.OtherNotify,
                SentAt = ParseSentAt(message.SentAt),
                IsRead = false
            };
        }

        /// <summary>
        /// Null for an empty or unreadable message.
        /// </summary>
        public static PushFullMessage ConvertFullMessage(string fullMessage)
        {
            if (string.IsNullOrWhiteSpace(fullMessage))
            {
                return null;
            }

            try
            {
                return XmlUtility.XmlStr2Obj<PushFullMessage>(fullMessage);
            }
            catch (Exception ex)
            {
                Log.Error("PushHelpers.ConvertFullMessage", ex);
                return null;
            }
        }

        /// <summary>
        /// The server sends the time either as text or as Unix milliseconds; an unreadable value
        /// gives the time of receipt.
        /// </summary>
        private static DateTime ParseSentAt(string sentAt)
        {
            long milliseconds;
            if (long.TryParse(sentAt, NumberStyles.Integer, CultureInfo.InvariantCulture, out milliseconds))
            {
                return DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).LocalDateTime;
            }

            DateTime value;
            if (DateTimeHolder.TryParse(sentAt, out value)
                || DateTime.TryParse(sentAt, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out value))
            {
                return value;
            }

            return DateTime.Now;
        }

        /// <summary>
        /// Caption of the message kind in the push list.
        /// </summary>
        public static string GetNotificationTypeString(this MfmNotificationType type)
        {
            switch (type)
            {
                case MfmNotificationType.EntranceNotify:
                    return "Вход в приложение";
                case MfmNotificationType.SupportNotify:
                    return "Служба поддержки";
                case MfmNotificationType.OperationAdmitionNotify:
                    return "Подтверждение операции";
                case MfmNotificationType.PasswordEntranceNotify:
                    return "Пароль для входа";
                case MfmNotificationType.PasswordOperationNotify:
                    return "Пароль для операции";
                case MfmNotificationType.CrowdgiftingNotify:
                    return "Сбор средств";
                case MfmNotificationType.CashNotify:
                    return "Наличные";
                case MfmNotificationType.TransactionNotify:
                    return "Операция по карте";
                case MfmNotificationType.NewAccountNotify:
                    return "Новый счёт";
                case MfmNotificationType.NewCardOfferNotify:
                    return "Предложение карты";
                default:
                    return "Уведомление";
            }
        }

        /// <summary>
        /// Icon of the message kind in the push list.
        /// </summary>
        public static string GetNotificationTypeImage(this MfmNotificationType type)
        {
            return $"ms-appx:///Assets/Push/{type}.png";
        }
    }
}
