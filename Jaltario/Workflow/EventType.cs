/*
 * Names the workflow events, each with its lower-case or camelCase wire string in EnumMember. The
 * enum is converted to and from JSON through TolerantEnumConverter.
 */
using Newtonsoft.Json;
using Jaltario.Common.Utils;
using System.Runtime.Serialization;

namespace Jaltario.Workflow
{
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum EventType
    {
        /// <summary>
        /// None has no wire string and is 0, the value of an unset field.
        /// </summary>
        None,
        [EnumMember(Value = "next")]
        Next,
        [EnumMember(Value = "skip")]
        Skip,
        [EnumMember(Value = "rollback")]
        Rollback,
        [EnumMember(Value = "update")]
        Update,
        [EnumMember(Value = "exit")]
        Exit,
        [EnumMember(Value = "autoUpdate")]
        AutoUpdate
    }
}
