using Newtonsoft.Json;

namespace Jaltario.Workflow
{
    /// <summary>
    /// Валидатор поля.
    /// </summary>
    public class ValidatorItem
    {
        /// <summary>
        /// Тип.
        /// </summary>
        [JsonProperty("type")]
        public ValidatorType Type { get; set; }

        /// <summary>
        /// Значение.
        /// </summary>
        [JsonProperty("value")]
        public string Value { get; set; }

        /// <summary>
        /// Сообщение для пользователя.
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
