/*
 * Card payment systems, with None and OTHER, read from JSON through TolerantEnumConverter; ПРО100
 * is spelled in Cyrillic.
 */
using Newtonsoft.Json;
using Jaltario.Common.Utils;

namespace Jaltario.Gosuslugi
{
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum PaymentSystemType
    {
        None,
        VISA,
        MASTERCARD,
        MAESTRO,
        AMEX,
        UEK,
        ПРО100,
        MIR,
        OTHER
    }
}
