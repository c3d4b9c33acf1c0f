using Newtonsoft.Json;
using Jaltario.Common.Utils;
using System.Runtime.Serialization;

namespace Jaltario
{
    /// <summary>
    /// Статус ответа шлюза (процессы УФС, подсказки). The JSON values are uppercase, and None is
    /// the default value.
    /// </summary>
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum StatusType
    {
        None,
        [EnumMember(Value = "OK")]
        Ok,
        [EnumMember(Value = "ERROR")]
        Error,
        [EnumMember(Value = "DONE")]
        Done,
        [EnumMember(Value = "EXTERNAL")]
        External,
        [EnumMember(Value = "ACTIVE")]
        Active
    }
}
