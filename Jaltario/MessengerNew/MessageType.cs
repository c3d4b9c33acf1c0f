using System.Runtime.Serialization;

namespace Jaltario.MessengerNew
{
    /// <summary>
    /// UserText is 0 and its wire text is the empty string, so a message with an empty type maps to
    /// it.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Текст от пользователя.
        /// </summary>
        [EnumMember(Value = "")]
        UserText,

        /// <summary>
        /// Ответ агенту.
        /// </summary>
        [EnumMember(Value = "answer_to_user")]
        AnswerToUser,

        /// <summary>
        /// Тип пополнения мобильного от чат-бота.
        /// </summary>
        [EnumMember(Value = "recharge_mobile")]
        RechargeMobile,

        /// <summary>
        /// Тип сообщения ufs_session_id запрос.
        /// </summary>
        [EnumMember(Value = "ufc_id_rq")]
        UfsRequest,

        /// <summary>
        /// Тип сообщения ufs_session_id ответ.
        /// </summary>
        [EnumMember(Value = "ufc_id_an")]
        UfsResponse,

        /// <summary>
        /// Тип сообщения запроса рейтинга.
        /// </summary>
        [EnumMember(Value = "rating_request")]
        RatingRequest,

        /// <summary>
        /// Тип сообщения ответа рейтинга.
        /// </summary>
        [EnumMember(Value = "rating_result")]
        RatingResponse,

        // Any message name the app does not know; kept after the known ones.
        Unknown,

        // The names the chat uses: texts created or changed by either side, the rating request,
        // the server's request for the session id and the reply that carries it.
        MessageCreated = UserText,
        MessageUpdated = AnswerToUser,
        Rate = RatingRequest,
        UfsSessionId = UfsRequest,
        MessageTypeUfsSessionId = UfsResponse
    }
}
