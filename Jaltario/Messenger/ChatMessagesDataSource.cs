/*
 * Stores chat events in a local SQLite table through the database manager, wrapping each ChatEvent
 * in a DbChatEvent row on the way in and returning the rows as DbChatEvent. Updates find their
 * target by scanning every stored row, so an event must be inserted before it can be updated.
 * Client messages are built here with empty states and then go through the same insert path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Api;
using Jaltario.Common.Db;
using SQLite;

namespace Jaltario.Messenger
{
  public class ChatMessagesDataSource : IChatMessagesDataSource
  {
    /// <summary>
    /// Only state of the class; every call reads or writes the DbChatEvent table through it.
    /// </summary>
    private readonly IDatabaseManager _databaseManager;

    public ChatMessagesDataSource(IDatabaseManager databaseManager)
    {
      _databaseManager = databaseManager;
    }

    public async Task<List<DbChatEvent>> GetAllMessages()
    {
      var allMessages = await (await _databaseManager.Table<DbChatEvent>()).ToListAsync();
      return allMessages;
    }

    public async Task<bool> InsertMessage(ChatEvent message)
    {
      return await _databaseManager.InsertAsync(new DbChatEvent(message));
    }

    public async Task<int> InsertMessages(IEnumerable<ChatEvent> messages)
    {
      var dbMessages = messages.Select(m => new DbChatEvent(m));
      return await _databaseManager.InsertAllAsync(dbMessages);
    }

    /// <summary>
    /// Returns the plain ChatEvent rather than the stored row, so the caller never gets the row's
    /// Id, and the insert result is dropped.
    /// </summary>
    public async Task<ChatEvent> AddClientMessage(string message)
    {
      var chatEvent = new ChatEvent()
      {
        Type = MessengerMessageType.UserMessage, // Хардкод тип сообщения, чтобы по орисанию оно всегда было типа пользовательским
        Owner = "client",
        Message = message,
        ClientState = MessageState.None,
        ServerState = MessageState.None
      };
      await InsertMessage(chatEvent);
      return chatEvent;
    }

    public async Task<bool> UpdateMessage(ChatEvent chatEvent)
    {
      var allMessages = await (await _databaseManager.Table<DbChatEvent>()).ToListAsync();
      // Of the matching rows, only the last one still without a TimeOrigin is taken; if every
      // match already has one, false is returned.
      var updatableChatEvent = allMessages.LastOrDefault(m => chatEvent.Equals(m) && m.TimeOrigin == null);

      if (updatableChatEvent == null)
        return false;

      // Update leaves Id alone, so UpdateAsync writes back over the same row.
      updatableChatEvent.Update(chatEvent);

      return await _databaseManager.UpdateAsync(updatableChatEvent);
    }

    /// <summary>
    /// Every message is tried even after a failure; true only if all of them were updated.
    /// </summary>
    public async Task<bool> UpdateMessages(IEnumerable<ChatEvent> messages)
    {
      var result = true;
      foreach (var message in messages)
        result &= await UpdateMessage(message);
      return result;
    }

    public async Task DeleteAll()
    {
      // Rows are loaded first because deletion works on the list of loaded rows.
      var messages = await GetAllMessages();
      await _databaseManager.DeleteAllAsync(messages);
    }
  }
}
