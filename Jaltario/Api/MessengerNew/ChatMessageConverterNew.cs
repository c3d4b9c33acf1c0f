namespace Jaltario.Api.MessengerNew
{
    using System;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Jaltario.MessengerNew;

    /// <summary>
    /// The "text" of a message holds either the message structure (name and params) serialized as
    /// a JSON string, the structure itself, or plain user text. Plain text becomes a user-text
    /// ChatMessageData whose Params.Text is that text. Writing puts the structure back as a JSON
    /// string.
    /// </summary>
    public class ChatMessageConverterNew : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            if (reader.TokenType != JsonToken.String)
            {
                return serializer.Deserialize(reader, objectType);
            }

            var text = (string)reader.Value;
            if (objectType == typeof(string))
            {
                return text;
            }

            var trimmed = text?.Trim() ?? string.Empty;
            if (trimmed.StartsWith("{"))
            {
                try
                {
                    return JToken.Parse(trimmed).ToObject(objectType, serializer);
                }
                catch (JsonException)
                {
                    // not a structure: read as plain text below
                }
            }

            if (objectType == typeof(ChatMessageData))
            {
                return new ChatMessageData
                {
                    MessageName = MessageType.UserText,
                    Params = new MessageParams { Text = text }
                };
            }

            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteValue(value as string ?? JsonConvert.SerializeObject(value));
        }
    }
}
