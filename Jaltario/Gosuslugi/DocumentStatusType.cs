using System.Runtime.Serialization;
using Newtonsoft.Json;
using Jaltario.Common.Utils;

namespace Jaltario.Gosuslugi
{
    /// <summary>
    /// The wire text comes from the EnumMember values, for example UZ_ERROR for UzError, and the
    /// parsing goes through TolerantEnumConverter. None is 0 and has no wire text.
    /// </summary>
    [JsonConverter(typeof(TolerantEnumConverter))]
    public enum DocumentStatusType
    { 
        /// <summary>
        /// The C# names can be renamed freely, but the EnumMember strings must stay byte-for-byte
        /// equal to what the server sends.
        /// </summary>
        None,
        /// <summary>
        /// Документ сохранен.
        /// </summary>
        [EnumMember(Value = "SAVED")]
        Saved,
        /// <summary>
        /// Ошибка, узнать причину можно в поле errorMessage объекта DocumentDetailedInfo.
        /// </summary>
        [EnumMember(Value = "UZ_ERROR")]
        UzError,
        /// <summary>
        /// Ошибка, узнать причину можно в поле errorMessage объекта DocumentDetailedInfo.
        /// </summary>
        [EnumMember(Value = "ESIA_ERROR")]
        EsiaError,
        /// <summary>
        /// Ошибка, узнать причину можно в поле errorMessage объекта DocumentDetailedInfo.
        /// </summary>
        [EnumMember(Value = "EPGU_ERROR")]
        EpguError,
        /// <summary>
        /// Ошибка, узнать причину можно в поле errorMessage объекта DocumentDetailedInfo.
        /// </summary>
        [EnumMember(Value = "SNILS_ERROR")]
        SnilsError,
        /// <summary>
        /// Ошибка, узнать причину можно в поле errorMessage объекта DocumentDetailedInfo.
        /// </summary>
        [EnumMember(Value = "PASSPORT_ERROR")]
        PassportError,
        /// <summary>
        /// Заявка отправлена в ЕПГУ.
        /// </summary>
        [EnumMember(Value = "DISPATCHED_EPGU")]
        DispatchedEpgu,
        /// <summary>
        /// Заявка выполнена в ЕПГУ.
        /// </summary>
        [EnumMember(Value = "EXECUTED_EPGU")]
        ExecutedEpgu,
        /// <summary>
        /// Заявка заблокирована по истечению времени ожидания подтверждения вкладчика.
        /// </summary>
        [EnumMember(Value = "BLOCKED")]
        Blocked,
        /// <summary>
        /// Заявка отменена.
        /// </summary>
        [EnumMember(Value = "USER_CANCELED")]
        UserCanceled,
        /// <summary>
        /// Заявка отказана ЕПГУ.
        /// </summary>
        [EnumMember(Value = "REFUSED_EPGU")]
        RefusedEpgu,
        /// <summary>
        /// The members from here on carry no summary, only their wire text.
        /// </summary>
        [EnumMember(Value = "WAIT_ACCOUNT_CONFIRM")]
        WaitAccountConfirm,
        [EnumMember(Value = "WAIT_ORDER_ACCEPT")]
        WaitOrderAccept,
        [EnumMember(Value = "EXPIRED")]
        Expired,
        [EnumMember(Value = "USER_BUSY")]
        UserBusy,
        [EnumMember(Value = "REGISTRATION_BUSY")]
        RegistrationBusy,
        [EnumMember(Value = "PHONE_BUSY")]
        PhoneBusy,
        [EnumMember(Value = "REGISTRATION_EXPIRED")]
        RegistrationExpired
    }
}
