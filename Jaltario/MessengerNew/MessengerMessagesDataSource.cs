/*
 * Stores chat messages in a local SQLite table of DbChatEventNew rows keyed by ServerMessageId,
 * converting between ChatEventNew and the row type in both directions. Reads return only messages
 * that both client and server have marked at least SyncCompleted, ordered by server id. Writes
 * either skip existing ids, overwrite them, or update the matching row in place. The batch methods
 * call the single-message methods in a loop and AND their results, so one failure makes the batch
 * return false while the remaining messages are still processed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using SQLite;
using Jaltario.Admin.ServerStorage.MessengerContracts;
using Jaltario.Admin.ServerStorage.MessengerContracts.Models;
using Jaltario.Api.MessengerNew;
using Jaltario.Common.Db;
using Jaltario.Core.Extensions;
using Jaltario.Enums;
using Jaltario.Enums.Messenger;
using Jaltario.Interfaces;
using Jaltario.Models;

namespace Jaltario.MessengerNew
{
    public class MessengerMessagesDataSource : IMessengerMessagesDataSource
    {
        private readonly IDatabaseManager _databaseManager;

        public MessengerMessagesDataSource(IDatabaseManager databaseManager)
        {
            _databaseManager = databaseManager;
        }

        public async Task<IEnumerable<ChatEventNew>> GetAllMessages()
        {
            // The filter compares enum values, so any MessageStatus numerically at or above
            // SyncCompleted counts as synced on that side.
            var result = await (await _databaseManager.Table<DbChatEventNew>())
                .Where(message => message.ClientState >= MessageStatus.SyncCompleted && message.ServerState >= MessageStatus.SyncCompleted)
                .OrderBy(message=>message.ServerMessageId)
                .ToListAsync();
            // With no matching rows, callers get null rather than an empty sequence.
            if (result.IsEmpty())
                return null;
            // Select is lazy, so rows are converted only when the caller enumerates the result.
            return result.Select(dbMessage => dbMessage.ToChatEventNew());
        }

        public async Task<bool> InsertMessage(ChatEventNew message)
        {
            // A message whose ServerMessageId is already stored is not written, and the method
            // returns false; InsertMessages overwrites instead.
            var existingMsg = await (await _databaseManager.Table<DbChatEventNew>())
                .Where(msg => msg.ServerMessageId == message.ServerMessageId).FirstOrDefaultAsync();
            if (existingMsg == null)
                return await _databaseManager.InsertAsync(new DbChatEventNew(message));
            return false;
        }

        public async Task<bool> InsertMessages(IEnumerable<ChatEventNew> messages)
        {
            var result = true;
            // InsertOrReplace replaces any row with the same primary key, ServerMessageId.
            foreach (var message in messages)
                result &= await _databaseManager.InsertOrReplaceAsync(new DbChatEventNew(message));
            return result;
        }

        public async Task<bool> UpdateMessage(ChatEventNew chatEvent)
        {
            // The whole table is loaded into memory before the match is picked; because
            // ServerMessageId is the primary key, at most one row can match.
            var existingMsg = (await (await _databaseManager.Table<DbChatEventNew>()).ToListAsync())
                .LastOrDefault(m => m.ServerMessageId == chatEvent.ServerMessageId);
            if (existingMsg != null)
            {
                // Update copies only seven fields, so the stored MessageType and DialogId are
                // kept.
                existingMsg.Update(chatEvent);
                return await _databaseManager.UpdateAsync(existingMsg);
            }
            return false;
        }

        public async Task<bool> UpdateMessages(IEnumerable<ChatEventNew> messages)
        {
            var result = true;
            foreach (var message in messages)
                result &= await UpdateMessage(message);
            return result;
        }

        public async Task DeleteAll()
        {
            await _databaseManager.DeleteAllAsync<DbChatEventNew>();
        }
    }
    
    public class DbChatEventNew
    {
        /// <summary>
        /// sqlite-net needs a parameterless constructor to build rows read from the table.
        /// </summary>
        public DbChatEventNew() { }

        /// <summary>
        /// MessageType and DialogId stay at their defaults, because Update does not set them.
        /// </summary>
        public DbChatEventNew(ChatEventNew message)
        {
            Update(message);
        }

        public void Update(ChatEventNew chatEvent)
        {
            ClientState = chatEvent.ClientState;
            TimeOrigin = chatEvent.TimeOrigin;
            OwnerType = chatEvent.OwnerType;
            Message = chatEvent.Message;
            ServerState = chatEvent.ServerState;
            ClientMessageId = chatEvent.ClientMessageId;
            ServerMessageId = chatEvent.ServerMessageId;
        }

        public long TimeOrigin { get; set; }
        public MessengerMessageType MessageType { get; set; }
        public string Message { get; set; }
        public MessageStatus ClientState { get; set; }
        public MessageStatus ServerState { get; set; }
        public MessageOwnerType OwnerType { get; set; }
        public long DialogId { get; set; }
        public long ClientMessageId { get; set; }
        [Unique, PrimaryKey]
        public long ServerMessageId { get; set; }

        /// <summary>
        /// The returned model leaves MessageType and DialogId unset, mirroring Update.
        /// </summary>
        public ChatEventNew ToChatEventNew()
        {
            return new ChatEventNew()
            {
                ClientState = ClientState,
                TimeOrigin = TimeOrigin,
                OwnerType = OwnerType,
                Message = Message,
                ServerState = ServerState,
                ClientMessageId = ClientMessageId,
                ServerMessageId = ServerMessageId,
            };
        }
    }
}
