using System.Runtime.Serialization;

namespace Jaltario.MessengerNew
{
    // Статус объекта сообщения.
    public enum MessageStatus
    {
        /// <summary>
        /// None is 0 and has no EnumMember. The other members carry the uppercase text they are
        /// exchanged with.
        /// </summary>
        None,

        /// <summary>
        /// Новое.
        /// </summary>
        [EnumMember(Value = "NEW")]
        New,
        /// <summary>
        /// Отправлено.
        /// </summary>
        [EnumMember(Value = "SENT")]
        Sent,
        /// <summary>
        /// Доставлено.
        /// </summary>
        [EnumMember(Value = "RECEIVED")]
        Received,
        /// <summary>
        /// Прочитано.
        /// </summary>
        [EnumMember(Value = "READ")]
        Read,

        // The names the chat uses for the same states; a message is synchronised once the other
        // side has received it.
        MessageStatusClientSends = New,
        MessageStatusClientSent = Sent,
        SyncCompleted = Received,
        Readed = Read
    }
}
