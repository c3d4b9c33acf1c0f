/*
 * Names the kinds of field validator, with camelCase wire strings. Unknown (0) has no wire string
 * and is the value of an unset field.
 */
using Newtonsoft.Json;
using Jaltario.Common.Utils;
using System.Runtime.Serialization;

namespace Jaltario.Workflow
{
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum ValidatorType
    {
        Unknown,
        [EnumMember(Value = "regexp")]
        Regexp,
        [EnumMember(Value = "minLength")]
        MinLength,
        [EnumMember(Value = "maxLength")]
        MaxLength,
        [EnumMember(Value = "required")]
        Required
    }
}
