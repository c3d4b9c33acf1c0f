using Newtonsoft.Json;

namespace Jaltario.Pages.MessengerNew
{
    /// <summary>
    /// Запрос авторизации в мессенджере по токену банка (POST .../api/device/auth_erib). Имена JSON
    /// в snake_case, как в ответе AuthResponse.
    /// </summary>
    public class AuthRequest
    {
        [JsonProperty("device")]
        public Device Device { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("business")]
        public bool Business { get; set; }
    }

    /// <summary>
    /// Устройство, с которого клиент входит в мессенджер
    /// </summary>
    public class Device
    {
        [JsonProperty("model")]
        public string Model { get; set; }

        [JsonProperty("platform")]
        public string Platform { get; set; }

        [JsonProperty("uid")]
        public string Uid { get; set; }

        [JsonProperty("application_type")]
        public string ApplicationType { get; set; }

        [JsonProperty("version")]
        public string Version { get; set; }
    }
}
