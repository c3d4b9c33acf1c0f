/*
 * Row type for stored chat events: adds an auto-increment primary key to ChatEvent, and copies the
 * event fields in when created and when updated.
 */
using SQLite;

namespace Jaltario.Messenger
{
  public class DbChatEvent : ChatEvent
  {
    [AutoIncrement, PrimaryKey]
    public int Id { get; set; }

    /// <summary>
    /// SQLite needs this parameterless constructor to build rows read from the table.
    /// </summary>
    public DbChatEvent()
    {

    }

    public DbChatEvent(ChatEvent message)
    {
      Number = message.Number;
      Type = message.Type;
      TimeOrigin = message.TimeOrigin;
      Owner = message.Owner;
      Message = message.Message;
      Info = message.Info;
      ClientState = message.ClientState;
      ServerState = message.ServerState;
    }

    /// <summary>
    /// Id is not copied, so the row keeps its primary key and can be saved back over the same
    /// record.
    /// </summary>
    public void Update(ChatEvent chatEvent)
    {
      ClientState = chatEvent.ClientState;

      TimeOrigin = chatEvent.TimeOrigin;
      Info = chatEvent.Info;
      Number = chatEvent.Number;
      Type = chatEvent.Type;
      Owner = chatEvent.Owner;
      Message = chatEvent.Message;
      Info = chatEvent.Info;
      ServerState = chatEvent.ServerState;
    }
  }
}
