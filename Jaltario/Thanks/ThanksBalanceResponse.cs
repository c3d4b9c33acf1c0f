using Newtonsoft.Json;

namespace Jaltario.Thanks
{
    /// <summary>
    /// Ответ содержащий информацию о доступном для списания количестве спасибо.
    /// </summary>
    public class ThanksBalanceResponse
    {
        /// <summary>
        /// Количество спасибо доступных для списания.
        /// </summary>
        [JsonProperty("balance")]
        public string Balance { get; set; }
    }
}
