/*
 * Declares the operator chat: loading standard texts and reading one by key, checking the chat and
 * setting it up with or without registration, starting and stopping reading, sending plain or
 * size-limited text, operator avatars, closing, rating and reading messages.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.Messenger
{
    /// <summary>
    /// Chat with the bank's operators: registration, reading and sending, rating.
    /// </summary>
    public interface IMessengerManager
    {
        Task<string> GetStandartMessageAsync(string key);
        Task LoadStandartMessagesAsync();
        Task<bool> CheckChat();
        Task<bool> InitChat(bool register);
        Task ReadStart();
        Task ReadStop();
        Task<SendResult> SendMessage(string messageText);
        Task<IEnumerable<SendResult>> SendLargeMessage(string messageText, int maxMessageSize);
        Task<string> GetOperatorAvatarAsync(string operatorId);
        Task<bool> Close();
        Task<MessengerRatingResponse> GetRatingAsync();
        Task<bool> SetRatingAsync(bool refused, MessengerRatingPoint point);
        Task<IEnumerable<ChatEvent>> GetMessages();
    }
}
