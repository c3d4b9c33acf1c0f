using System.Runtime.Serialization;

namespace Jaltario.MessengerNew
{
	/// <summary>
	/// Команды для мессенджера.
	/// </summary>
	public enum MessengerCommands
	{
		/// <summary>
		/// Обычное значение.
		/// </summary>
		None,

		/// <summary>
		/// Запрос на получение UfsSessionId.
		/// </summary>
		[EnumMember(Value = "GET_UFS_SESSION_ID_COMMAND")]
		UfsSessionIdRequestCommand,

		/// <summary>
		/// Отправка на сервер UfsSessionId.
		/// </summary>
		[EnumMember(Value = "UFS_SESSION_ID_COMMAND")]
		SendUfsSessionIdCommand,

        // The names the socket client uses: the server asks for the session id, the client answers.
        CommandUfsChangeSid = UfsSessionIdRequestCommand,
        Response = SendUfsSessionIdCommand
    }
}
