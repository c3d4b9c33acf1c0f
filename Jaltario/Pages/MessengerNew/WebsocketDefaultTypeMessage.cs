using Jaltario.MessengerNew;

namespace Jaltario.Pages.MessengerNew
{
    /// <summary>
    /// Приводит кадр сокета с данными любого типа к Message&lt;object&gt;, чтобы кадры разных типов
    /// стояли в одной очереди повторной отправки
    /// </summary>
    public static class WebsocketDefaultTypeMessage
    {
        public static Message<object> GetDefaultTypeMessage<T>(Message<T> message)
        {
            if (message == null)
                return null;

            return new Message<object>
            {
                Token = message.Token,
                MessengerApiMethod = message.MessengerApiMethod,
                OnMessengerApiMethod = message.OnMessengerApiMethod,
                Id = message.Id,
                Timestamp = message.Timestamp,
                Data = message.Data,
                Retry = message.Retry
            };
        }
    }
}
