using System;

namespace Jaltario.Requests.Erib
{
    /// <summary>
    /// Определяет сообщение об ошибке в случае отсутствия HttpResponseMessage
    /// </summary>
    public class HttpEmptyResponseException : Exception
    {
        /// <summary>
        /// The message is always the type name; the cause is carried only in innerException.
        /// </summary>
        public HttpEmptyResponseException(Exception innerException) : base(nameof(HttpEmptyResponseException), innerException)
        {

        }
    }
}
