using System;
using Jaltario.Common.Models;

namespace Jaltario.Requests.Erib.Exceptions
{
    /// <summary>
    /// Сервер требует обновить приложение: данные пользователя сбрасываются, статус ответа показывается после сброса
    /// </summary>
    public class ResetAppException : Exception
    {
        public ResetAppException(Status responseStatus) : base(nameof(ResetAppException))
        {
            ResponseStatus = responseStatus;
        }

        public Status ResponseStatus { get; }
    }
}
