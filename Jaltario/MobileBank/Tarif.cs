using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace Jaltario.MobileBank
{
    /// <summary>
    /// StringEnumConverter writes the EnumMember text, so Full goes over the wire as F and Simple
    /// as S. None has no EnumMember and goes by its name.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Tarif
    {
        /// <summary>
        /// None is 0.
        /// </summary>
        None,
        /// <summary>
        /// Полный
        /// </summary>
        [EnumMember(Value = "F")]
        Full,
        /// <summary>
        /// Упрощенный
        /// </summary>
        [EnumMember(Value = "S")]
        Simple,

        // The names the mobile bank screen uses: the full package is the optimal one, the simple
        // package the economy one.
        Optimal = Full,
        Economy = Simple,
    }
}
