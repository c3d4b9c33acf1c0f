using System;

namespace Jaltario.Requests.Ufs.Exceptions
{
    /// <summary>
    /// Сервис УФС недоступен или не удалось получить сессию УФС
    /// </summary>
    public class ServiceUnavailableUfsException : Exception
    {
        public ServiceUnavailableUfsException() : base(nameof(ServiceUnavailableUfsException))
        {
        }
    }
}
