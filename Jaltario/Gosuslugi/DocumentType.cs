using System.Runtime.Serialization;
using Newtonsoft.Json;
using Jaltario.Common.Utils;

namespace Jaltario.Gosuslugi
{
     /// <summary>
     /// Тип документа.
     /// </summary>
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum DocumentType
    {
        /// <summary>
        /// None is 0 and has no EnumMember, so it has no wire text of its own.
        /// </summary>
        None,
        /// <summary>
        /// Документ черновик.
        /// </summary>
        [EnumMember(Value = "DRAFT")]
        Draft,
        /// <summary>
        /// Успешно.
        /// </summary>
        [EnumMember(Value = "SUCCESS")]
        Success,
        /// <summary>
        /// Ошибка.
        /// </summary>
        [EnumMember(Value = "ERROR")]
        Error,
        /// <summary>
        /// Процесс не помечен как платежный.
        /// </summary>
        [EnumMember(Value = "PROCESS")]
        Process,
        /// <summary>
        /// Процесс помечен как платежный.
        /// </summary>
        [EnumMember(Value = "PROCESSGU")]
        ProcessGU
    }
}
