/*
 * Message as received from the server. Json.NET builds it through its constructor, and its
 * properties cannot be changed afterwards. Equality and hashing use only MessageId, so two copies
 * of one message compare equal whatever their text.
 */
using System;
using Newtonsoft.Json;

namespace melbeTro.Core
{
    public class MelbeTroMessage
    {
        public string MessageId { get; private set; }
        public string SentAt { get; private set; }
        public string ShortMessage { get; private set; }
        public string FullMessage { get; private set; }

        /// <summary>
        /// Lets Json.NET call this non-public constructor, matching JSON properties to the
        /// parameter names.
        /// </summary>
        [JsonConstructor]
        protected internal MelbeTroMessage(string messageId, string sentAt, string shortMessage, string fullMessage)
        {
            MessageId = messageId;
            SentAt = sentAt;
            ShortMessage = shortMessage;
            FullMessage = fullMessage;
        }

        protected bool Equals(MelbeTroMessage other)
        {
            // Ordinal comparison; two messages with null ids are equal.
            return string.Equals(MessageId, other.MessageId);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((MelbeTroMessage)obj);
        }

        public override int GetHashCode()
        {
            // A null id hashes to 0, which matches Equals treating null ids as equal.
            return MessageId != null ? MessageId.GetHashCode() : 0;
        }
    }
}
