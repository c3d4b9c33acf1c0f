using System.Collections.Generic;

namespace Jaltario.RequestManagers.Ufs
{
    public abstract partial class UfsRequestManagerBase
    {
        /// <summary>
        /// Заголовки запроса: переданные вызывающим, общие (CreateHeaders) и, если есть,
        /// идентификатор сессии УФС. Переданный словарь не меняется.
        /// </summary>
        protected Dictionary<string, string> UpdateHeaders(Dictionary<string, string> customHeaders, string sessionId = null)
        {
            var headers = customHeaders == null
                ? new Dictionary<string, string>()
                : new Dictionary<string, string>(customHeaders);

            foreach (var header in CreateHeaders())
            {
                headers[header.Key] = header.Value;
            }

            if (!string.IsNullOrEmpty(sessionId))
            {
                headers[UcsSessionIdKey] = sessionId;
            }

            return headers;
        }
    }
}
