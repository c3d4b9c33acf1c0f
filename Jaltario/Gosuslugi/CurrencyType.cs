/*
 * RUB, USD and EUR, read from JSON through TolerantEnumConverter.
 */
using Newtonsoft.Json;
using Jaltario.Common.Utils;

namespace Jaltario.Gosuslugi
{
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum CurrencyType
    { 
        None,
        RUB,
        USD,
        EUR
    }
}
