using System;

namespace Jaltario.Requests.Erib.Exceptions
{
    /// <summary>
    /// Тред запроса был отменен (смена стенда, выход, отмена пользователем)
    /// </summary>
    public class RequestCanceledException : Exception
    {
        public RequestCanceledException() : base(nameof(RequestCanceledException))
        {
        }

        public RequestCanceledException(string message) : base(message)
        {
        }
    }
}
