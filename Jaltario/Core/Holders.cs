using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Jaltario.Core
{
    /// <summary>
    /// Base of the holders that read one XML element's text into a typed value. The raw text is
    /// kept, so a value that could not be read is written back as it came.
    /// </summary>
    public abstract class ValueHolderBase : IXmlSerializable
    {
        /// <summary>
        /// The element text as received (trimmed), or null for a holder built in code.
        /// </summary>
        [XmlIgnore]
        public string Text { get; set; }

        /// <summary>
        /// True when the element text was read into a value, or a value was set in code.
        /// </summary>
        [XmlIgnore]
        public bool HasValue { get; protected set; }

        protected abstract void Parse(string text);

        protected abstract string Format();

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Text = reader.ReadElementContentAsString().Trim();
            Parse(Text);
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteString(HasValue ? Format() : Text ?? string.Empty);
        }

        public override string ToString()
        {
            return HasValue ? Format() : Text ?? string.Empty;
        }
    }

    /// <summary>
    /// An enum value read from its XML text. Unknown text leaves Value at the enum's default (the
    /// member 0) instead of failing the whole response. Names match as written first, then
    /// ignoring case; [XmlEnum] and [EnumMember] names are honoured.
    /// </summary>
    public class EnumHolder<T> : ValueHolderBase where T : struct
    {
        private T _value;

        public EnumHolder()
        {
        }

        public EnumHolder(T value)
        {
            Value = value;
        }

        [XmlIgnore]
        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                HasValue = true;
            }
        }

        protected override void Parse(string text)
        {
            T value;
            HasValue = TryParse(text, out value);
            _value = HasValue ? value : default(T);
        }

        protected override string Format()
        {
            return GetName(_value);
        }

        public static bool TryParse(string text, out T value)
        {
            value = default(T);
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            foreach (var comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
            {
                foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (string.Equals(field.Name, text, comparison) || string.Equals(WireName(field), text, comparison))
                    {
                        value = (T)field.GetValue(null);
                        return true;
                    }
                }
            }

            long number;
            if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) && Enum.IsDefined(typeof(T), Enum.ToObject(typeof(T), number)))
            {
                value = (T)Enum.ToObject(typeof(T), number);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The wire name of a value: the first member declared with it, so aliases write the name
        /// they stand for.
        /// </summary>
        public static string GetName(T value)
        {
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (Equals(field.GetValue(null), value))
                {
                    return WireName(field) ?? field.Name;
                }
            }

            return value.ToString();
        }

        private static string WireName(FieldInfo field)
        {
            var xmlEnum = field.GetCustomAttribute<XmlEnumAttribute>();
            if (xmlEnum != null && xmlEnum.Name != null)
            {
                return xmlEnum.Name;
            }

            var enumMember = field.GetCustomAttribute<EnumMemberAttribute>();
            return enumMember != null ? enumMember.Value : null;
        }
    }

    /// <summary>
    /// A date read from the bank's text: "dd.MM.yyyy'T'HH:mm:ss" (the usual form), "dd.MM.yyyy
    /// HH:mm:ss", "dd.MM.yyyy", or an ISO 8601 date. Text it cannot read leaves HasValue false and
    /// Value at DateTime.MinValue.
    /// </summary>
    public class DateTimeHolder : ValueHolderBase
    {
        public const string ServerFormat = "dd.MM.yyyy'T'HH:mm:ss";

        private static readonly string[] Formats =
        {
            ServerFormat,
            "dd.MM.yyyy'T'HH:mm:ss.fff",
            "dd.MM.yyyy'T'HH:mm",
            "dd.MM.yyyy HH:mm:ss",
            "dd.MM.yyyy HH:mm",
            "dd.MM.yyyy",
            "yyyy-MM-dd'T'HH:mm:ss",
            "yyyy-MM-dd'T'HH:mm:ss.FFFFFFF",
            "yyyy-MM-dd HH:mm:ss",
            "yyyy-MM-dd"
        };

        private DateTime _value;

        public DateTimeHolder()
        {
        }

        public DateTimeHolder(DateTime value)
        {
            Value = value;
        }

        [XmlIgnore]
        public DateTime Value
        {
            get { return _value; }
            set
            {
                _value = value;
                HasValue = true;
            }
        }

        protected override void Parse(string text)
        {
            DateTime value;
            HasValue = TryParse(text, out value);
            _value = value;
        }

        protected override string Format()
        {
            return _value.ToString(ServerFormat, CultureInfo.InvariantCulture);
        }

        public static bool TryParse(string text, out DateTime value)
        {
            value = DateTime.MinValue;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            if (DateTime.TryParseExact(text, Formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out value))
            {
                return true;
            }

            // An ISO date with an offset or a 'Z' is shown in local time.
            DateTimeOffset offset;
            if (DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out offset))
            {
                value = offset.LocalDateTime;
                return true;
            }

            value = DateTime.MinValue;
            return false;
        }

        public override bool Equals(object obj)
        {
            var other = obj as DateTimeHolder;
            return other != null && other.HasValue == HasValue && other._value == _value && (HasValue || other.Text == Text);
        }

        public override int GetHashCode()
        {
            return HasValue ? _value.GetHashCode() : (Text ?? string.Empty).GetHashCode();
        }
    }

    /// <summary>
    /// A flag read from "true"/"false" (any case; "1"/"0" too). Other text leaves Value false.
    /// </summary>
    public class BoolHolder : ValueHolderBase
    {
        private bool _value;

        public BoolHolder()
        {
        }

        public BoolHolder(bool value)
        {
            Value = value;
        }

        [XmlIgnore]
        public bool Value
        {
            get { return _value; }
            set
            {
                _value = value;
                HasValue = true;
            }
        }

        protected override void Parse(string text)
        {
            var trimmed = (text ?? string.Empty).Trim();
            _value = string.Equals(trimmed, "true", StringComparison.OrdinalIgnoreCase) || trimmed == "1";
            HasValue = _value || string.Equals(trimmed, "false", StringComparison.OrdinalIgnoreCase) || trimmed == "0";
        }

        protected override string Format()
        {
            return _value ? "true" : "false";
        }

        /// <summary>
        /// A missing flag reads as false, so "holder == true" needs no null check.
        /// </summary>
        public static implicit operator bool(BoolHolder holder)
        {
            return !ReferenceEquals(holder, null) && holder.Value;
        }
    }
}
