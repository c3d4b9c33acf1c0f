using System.Runtime.Serialization;

namespace Jaltario.MessengerNew
{
    /// <summary>
    /// Данные по запросам status - для исходящих сообщений и method - для входящих.
    /// </summary>
    public enum MessengerApiMethod
    {
        /// <summary>
        /// Значение по умолчанию. Неподходящее сообщение.
        /// </summary>
        [EnumMember(Value = "")]
        None,

        /// <summary>
        /// Требование авторизоваться.
        /// </summary>
        [EnumMember(Value = "unauthorized")]
        Unauthorized,

        /// <summary>
        /// Подтверждение о полуении сообщения.
        /// </summary>
        [EnumMember(Value = "ack")]
        Ack,

        /// <summary>
        /// Запрос профиля.
        /// </summary>
        [EnumMember(Value = "get_profile")]
        Profile,

        /// <summary>
        /// Запрос создания диалога по номеру телефона.
        /// </summary>
        [EnumMember(Value = "create_dialog_by_phone")]
        CreateDialogByPhone,

        /// <summary>
        /// Запрос существующих диалогов с другим участником по номеру телефона.
        /// </summary>
        [EnumMember(Value = "receive_conversations")]
        ReceiveConversations,

        /// <summary>
        /// Запрос получения статуса коннекта.
        /// </summary>
        [EnumMember(Value = "receive_connect_status")]
        ReceiveConnectStatus,

        /// <summary>
        /// Запрос получения статуса коннекта.
        /// </summary>
        [EnumMember(Value = "receive_connect_statuses")]
        ReceiveConnectStatuses,

        /// <summary>
        /// Запрос существующих диалогов с другим участником по номеру телефона.
        /// </summary>
        [EnumMember(Value = "get_conversations")]
        GetConversations,

        /// <summary>
        /// Запрос на получения количества непрочитанных сообщений.
        /// </summary>
        [EnumMember(Value = "unread_update")]
        UnreadUpdate,

        /// <summary>
        /// Запрос реквизитов ответного сообщения.
        /// </summary>
        [EnumMember(Value = "message_status_updated")]
        MessageStatusUpdated,

        /// <summary>
        /// Запрос отправки текстового сообщения.
        /// </summary>
        [EnumMember(Value = "send_text_message")]
        SendTextMessage,

        /// <summary>
        /// Запрос на получение текстового сообщения.
        /// </summary>
        [EnumMember(Value = "receive_text_message")]
        ReceiveTextMessage,

        /// <summary>
        /// Запрос имеющихся истории сообщений.
        /// </summary>
        [EnumMember(Value = "get_history")]
        GetHistory,

        /// <summary>
        /// Запрос на плучения сообщений.
        /// </summary>
        [EnumMember(Value = "receive_messages")]
        ReceiveMessages,

        /// <summary>
        /// Запрос о обновлении просмотры истории.
        /// </summary>
        [EnumMember(Value = "update_last_read_message")]
        UpdateLastReadMessage,

		/// <summary>
		/// Запрос на получение команды.
		/// </summary>
		[EnumMember(Value = "receive_command")]
	    ReceiveCommand,

	    /// <summary>
	    /// Запрос на отправку команды.
	    /// </summary>
	    [EnumMember(Value = "send_command")]
	    SendCommand,

        /// <summary>
        /// Ответ на сообщение; запрос, на который он отвечает, передаётся в on_method.
        /// </summary>
        [EnumMember(Value = "on")]
        On,

        // The names the socket client uses for the same frames. Each alias carries the wire value
        // of its member, since EnumHelper.GetValueByAtribute reads the attribute of every member.
        [EnumMember(Value = "unauthorized")]
        Error = Unauthorized,
        [EnumMember(Value = "receive_conversations")]
        Conversations = ReceiveConversations,
        [EnumMember(Value = "create_dialog_by_phone")]
        CreateDialog = CreateDialogByPhone,
        [EnumMember(Value = "send_text_message")]
        CreateMessage = SendTextMessage,
        [EnumMember(Value = "receive_text_message")]
        CreateMessageCommand = ReceiveTextMessage,
        [EnumMember(Value = "get_history")]
        PastMessagesCommand = GetHistory,
        [EnumMember(Value = "receive_command")]
        ClientCommand = ReceiveCommand,
        [EnumMember(Value = "send_command")]
        ClientCommandResponse = SendCommand
    }
}
