/*
 * Names the outcome of a workflow step, with upper-case wire strings such as END and
 * EXTERNAL_RETURN read through TolerantEnumConverter. None (0) has no wire string.
 */
using Newtonsoft.Json;
using Jaltario.Common.Utils;
using System.Runtime.Serialization;

namespace Jaltario.Workflow
{
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum ResultType
    {
        None,
        [EnumMember(Value = "END")]
        End,
        [EnumMember(Value = "ERROR")]
        Error,
        [EnumMember(Value = "EXTERNAL_ENTER")]
        ExternalEnter,
        [EnumMember(Value = "EXTERNAL_RETURN")]
        ExternalReturn,
        [EnumMember(Value = "SUCCESS")]
        Success
    }
}
