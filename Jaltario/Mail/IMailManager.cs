/*
 * Contract for the mail screens. Every member is asynchronous, and letters and attachments are
 * addressed by string id. Sending or saving takes the form as field name-value pairs, optionally
 * with file bytes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.Mail
{
    /// <summary>
    /// Письма в банк: входящие, темы, просмотр, вложения, отправка, удаление и отзыв.
    /// </summary>
    public interface IMailManager
    {
        Task<MailListItem[]> GetInboxAsync();

        Task<MailListItem[]> GetSentAsync();

        Task<MailListItem[]> GetArchiveAsync();

        Task<Theme[]> GetThemesAsync();

        Task<Mail> ShowAsync(string id);

        Task<string> GetAttachAsync(string id);

        Task<bool> SendOrSaveAsync(Dictionary<string, string> fields);

        Task<bool> SendOrSaveAsync(Dictionary<string, string> fields, byte[] fileData);

        Task<bool> RemoveAsync(string id);

        Task<bool> RollBackAsync(string id);
    }
}
