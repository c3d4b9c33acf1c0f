/*
 * Names the status of a history entry, using the upper-case wire strings ACTIVE, HIDDEN and
 * DISABLED through TolerantEnumConverter. None (0) is the value of an unset field.
 */
using Newtonsoft.Json;
using Jaltario.Common.Utils;
using System.Runtime.Serialization;

namespace Jaltario.Workflow
{
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum HistoryStatusType
    {
        None,
        [EnumMember(Value = "ACTIVE")]
        Active,
        [EnumMember(Value = "HIDDEN")]
        Hidden,
        [EnumMember(Value = "DISABLED")]
        Disabled
    }
}
