/*
 * Models for a conversation list read from messenger JSON. Conversations wraps the "conversations"
 * array. Each Conversation carries ids, flags, participants, a list of Error entries and its last
 * message, read as LastMessage<ChatMessageData>. Several fields are typed object and take whatever
 * JSON arrives.
 */
namespace Jaltario.Api.MessengerNew
{
    using Newtonsoft.Json;
    using Jaltario.MessengerNew;
    using System.Collections.Generic;

    public class Conversations
    {
        [JsonProperty("conversations")]
        public Conversation[] ConversationArray { get; set; }
    }

    public class Conversation
    {
        [JsonProperty("admin_user_ids")]
        public object[] AdminUserIds { get; set; }

        /// <summary>
        /// Both "blocked" and "is_blocked" are bound, each on its own, and nothing here keeps them
        /// in step.
        /// </summary>
        [JsonProperty("blocked")]
        public bool Blocked { get; set; }

        [JsonProperty("description")]
        public object Description { get; set; }

        [JsonProperty("dialog_id")]
        public long DialogId { get; set; }

        [JsonProperty("errors")]
        public List<Error> Errors { get; set; }

        [JsonProperty("have_business_user")]
        public long HaveBusinessUser { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("images")]
        public object Images { get; set; }

        [JsonProperty("involved_users_ids")]
        public long[] InvolvedUsersIds { get; set; }

        [JsonProperty("is_blocked")]
        public bool IsBlocked { get; set; }

        /// <summary>
        /// The generic argument fixes ChatMessageData as the type the message text is converted
        /// into.
        /// </summary>
        [JsonProperty("last_message")]
        public LastMessage<ChatMessageData> LastMessage { get; set; }

        [JsonProperty("last_read_message_id")]
        public long LastReadMessageId { get; set; }

        [JsonProperty("last_updated_at")]
        public long LastUpdatedAt { get; set; }

        [JsonProperty("menu_items")]
        public object MenuItems { get; set; }

        [JsonProperty("order_id")]
        public object OrderId { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("type_conversation")]
        public long TypeConversation { get; set; }

        /// <summary>
        /// Nullable, so a missing or null count stays null instead of turning into 0.
        /// </summary>
        [JsonProperty("unread_msg_count")]
        public long? UnreadMsgCount { get; set; }
    }
}
