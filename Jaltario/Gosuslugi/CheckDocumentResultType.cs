using Newtonsoft.Json;
using Jaltario.Common.Utils;

namespace Jaltario.Gosuslugi
{
    /// <summary>
    /// Результат проверки данных документа.
    /// </summary>
    [JsonConverter(typeof (TolerantEnumConverter))]
    public enum CheckDocumentResultType
    {
        /// <summary>
        /// None is 0, so a result missing from the payload leaves the value at None.
        /// Deserialization goes through TolerantEnumConverter.
        /// </summary>
        None,

        /// <summary>
        /// Ожидание объекта отстутсвующего в системе банка
        /// </summary>
        WAIT,

        /// <summary>
        /// Объект проинициализирован
        /// </summary>
        INIT,

        /// <summary>
        /// Успешная проверка либо 0 ошибок
        /// </summary>
        OK,

        /// <summary>
        /// Ошибка проверки
        /// </summary>
        ERROR,
    }
}
