/*
 * Names the kinds of workflow form field, each with its wire string in EnumMember, converted
 * through TolerantEnumConverter. It is a different type from Jaltario.Payments.FieldType despite
 * the shared name.
 */
using Newtonsoft.Json;
using Jaltario.Common.Utils;
using System.Runtime.Serialization;

namespace Jaltario.Workflow
{
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum FieldType
    {
        /// <summary>
        /// None has no wire string and is 0, so an unset field reads as None.
        /// </summary>
        None,
        /// <summary>
        /// Wire strings are lower-case or camelCase, as with linkedStatus for LinkedStatus.
        /// </summary>
        [EnumMember(Value = "checkbox")]
        Checkbox,
        [EnumMember(Value = "text")]
        Text,
        [EnumMember(Value = "decimal")]
        Decimal,
        [EnumMember(Value = "integer")]
        Integer,
        [EnumMember(Value = "select")]
        Select,
        [EnumMember(Value = "date")]
        Date,
        /// <summary>
        /// Year, Month, Quarter and Time are separate kinds from Date, each with its own wire
        /// string.
        /// </summary>
        [EnumMember(Value = "year")]
        Year,
        [EnumMember(Value = "month")]
        Month,
        [EnumMember(Value = "quarter")]
        Quarter,
        [EnumMember(Value = "time")]
        Time,
        [EnumMember(Value = "hidden")]
        Hidden,
        [EnumMember(Value = "header")]
        Header,
        [EnumMember(Value = "info")]
        Info,
        [EnumMember(Value = "linkedStatus")]
        LinkedStatus,
        [EnumMember(Value = "snils")]
        Snils,
        /// <summary>
        /// The member is spelled lower-case money, unlike its neighbours, so code refers to it as
        /// FieldType.money.
        /// </summary>
        [EnumMember(Value = "money")]
        money
    }
}
