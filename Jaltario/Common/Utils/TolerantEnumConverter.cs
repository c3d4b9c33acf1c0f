using System;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Jaltario.Common.Utils
{
    /// <summary>
    /// Reads an enum from JSON without failing on values the app does not know: the text is matched
    /// with the [EnumMember] value or the member name (as written, then ignoring case), a number
    /// with a defined value; anything else gives the member 0 (null for a nullable enum). Writes
    /// the [EnumMember] value or name of the first member declared with the value, so a value
    /// known under several names is written the same way every time.
    /// </summary>
    public class TolerantEnumConverter : StringEnumConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            foreach (var field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (Equals(field.GetValue(null), value))
                {
                    var member = field.GetCustomAttribute<EnumMemberAttribute>();
                    writer.WriteValue(member?.Value ?? field.Name);
                    return;
                }
            }

            writer.WriteValue(Convert.ToInt64(value));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var underlying = Nullable.GetUnderlyingType(objectType);
            var enumType = underlying ?? objectType;
            var fallback = underlying != null ? null : Activator.CreateInstance(enumType);

            if (reader.TokenType == JsonToken.String)
            {
                var text = ((string)reader.Value ?? string.Empty).Trim();
                foreach (var comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
                {
                    foreach (var field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        var member = field.GetCustomAttribute<EnumMemberAttribute>();
                        if ((member != null && string.Equals(member.Value, text, comparison)) || string.Equals(field.Name, text, comparison))
                        {
                            return field.GetValue(null);
                        }
                    }
                }

                return fallback;
            }

            if (reader.TokenType == JsonToken.Integer)
            {
                var value = Enum.ToObject(enumType, Convert.ToInt64(reader.Value));
                return Enum.IsDefined(enumType, value) ? value : fallback;
            }

            if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
            {
                reader.Skip();
            }

            return fallback;
        }
    }
}
