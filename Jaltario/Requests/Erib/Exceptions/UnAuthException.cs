using System;

namespace Jaltario.Requests.Erib.Exceptions
{
    /// <summary>
    /// Сессия пользователя закончилась (например, по таймауту бездействия)
    /// </summary>
    public class UnAuthException : Exception
    {
        public UnAuthException(string message) : base(message)
        {
        }
    }
}
