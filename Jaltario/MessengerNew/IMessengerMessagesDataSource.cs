using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Api.MessengerNew;

namespace Jaltario.MessengerNew
{
    /// <summary>
    /// Local store of the chat messages, keyed by the server message id.
    /// </summary>
    public interface IMessengerMessagesDataSource
    {
        Task<IEnumerable<ChatEventNew>> GetAllMessages();
        Task<bool> InsertMessage(ChatEventNew message);
        Task<bool> InsertMessages(IEnumerable<ChatEventNew> messages);
        Task<bool> UpdateMessage(ChatEventNew chatEvent);
        Task<bool> UpdateMessages(IEnumerable<ChatEventNew> messages);
        Task DeleteAll();
    }
}
