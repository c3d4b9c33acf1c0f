/*
 * Stores chat events: reads return DbChatEvent records, while inserts and updates take ChatEvent
 * values, and the bulk insert returns an int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.Messenger
{
	public interface IChatMessagesDataSource
	{
		Task<List<DbChatEvent>> GetAllMessages();

		Task<bool> InsertMessage(ChatEvent message);
		Task<int> InsertMessages(IEnumerable<ChatEvent> messages);

		/// <summary>
		/// Takes plain message text rather than a ChatEvent, and returns a ChatEvent.
		/// </summary>
		Task<ChatEvent> AddClientMessage(string message);
		Task<bool> UpdateMessage(ChatEvent message);
		Task<bool> UpdateMessages(IEnumerable<ChatEvent> messages);

		Task DeleteAll();
	}
}
