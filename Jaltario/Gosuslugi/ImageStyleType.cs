using Newtonsoft.Json;
using Jaltario.Common.Utils;

namespace Jaltario.Gosuslugi
{
    /// <summary>
    /// None is 0. There is no EnumMember here, so the member names themselves are the wire text.
    /// </summary>
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum ImageStyleType
    { 
        /// <summary>
        /// Values are read through TolerantEnumConverter.
        /// </summary>
        None,
        /// <summary>
        /// Гос. регистрация
        /// </summary>
        GosRegistration,
        /// <summary>
        /// Выплатная команда
        /// </summary>
        PensionTransfer,
        /// <summary>
        /// Выписка по счету
        /// </summary>
        PensionStatement
    }
}
