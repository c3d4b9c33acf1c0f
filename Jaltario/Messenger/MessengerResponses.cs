/*
 * Describes messenger service replies so that one set of classes binds through both
 * Newtonsoft.Json and XmlSerializer, with matching names on each property. MessengerEmptyResponse
 * holds the shared error fields and turns the error message code into a ChatErrorType.
 * MessengerRatingResponse adds two time values and a list of rating points, each with its own
 * sub-points.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Jaltario.Messenger
{
    public class MessengerEmptyResponse
    {
        [JsonProperty("errorMessage")]
        [XmlElement("errorMessage")]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// As an int, it stays 0 when the element or key is absent.
        /// </summary>
        [XmlElement("errorCode")]
        [JsonProperty("errorCode")]
        public int ErrorCode { get; set; }


        /// <summary>
        /// The JSON name matches the XML name, so the list binds from the same key in both forms.
        /// </summary>
        [XmlElement("errors")]
        [JsonProperty("errors")]
        public List<MessengerError> Errors { get; set; }

        /// <summary>
        /// Derived on every read and never stored; having no setter, it is not filled by
        /// XmlSerializer.
        /// </summary>
        public ChatErrorType ErrorType
        {
            get
            {
                // Matches the listed codes exactly and case-sensitively. A null ErrorMessage or
                // any unlisted code falls to the default branch and yields Unknown.
                switch (ErrorMessage)
                {
                    case "ERR.CHAT.CLOSED":
                        return ChatErrorType.Closed;
                    case "ERR.CHAT.MISS":
                        return ChatErrorType.Miss;
                    case "ERR.CHAT.NOT.FOUND":
                        return ChatErrorType.NotFound;
                    case "ERR.LANGUAGE.INVALID":
                        return ChatErrorType.LanguageInvalid;
                    case "ERR.LANGUAGE.MISS":
                        return ChatErrorType.LanguageMiss;
                    case "ERR.CHANNEL.INVALID":
                        return ChatErrorType.ChannelInvalid;
                    case "ERR.CHANNEL.MISS":
                        return ChatErrorType.ChannelMiss;
                    case "ERR.DEVICE.INVALID":
                        return ChatErrorType.DeviceInvalid;
                    case "ERR.DEVICE.MISS":
                        return ChatErrorType.DeviceMiss;
                    case "ERR.CLIENT.TYPE.INVALID":
                        return ChatErrorType.ClientTypeInvalid;
                    case "ERR.CLIENT.TYPE.MISS":
                        return ChatErrorType.ClientTypeMiss;
                    case "ERR.REGISTER.CAPTCHA.MISS":
                        return ChatErrorType.RegisterCaptchaMiss;
                    case "ERR.REGISTER.CAPTCHA.INVALID":
                        return ChatErrorType.RegisterCaptchaInvalid;
                    case "ERR.INTERNAL.ERROR":
                        return ChatErrorType.InternalError;
                    default:
                        return ChatErrorType.Unknown;
                }
            }
        }
    }

    /// <summary>
    /// One entry of Errors: the field it concerns, a numeric code and a default message text.
    /// </summary>
    public class MessengerError
    {
        [JsonProperty("field")]
        [XmlElement("field")]
        public string Field { get; set; }

        [JsonProperty("errorCode")]
        [XmlElement("errorCode")]
        public int ErrorCode { get; set; }

        [JsonProperty("defaultMessage")]
        [XmlElement("defaultMessage")]
        public string DefaultMessage { get; set; }

    }

    /// <summary>
    /// Inherits the error fields, so a rating reply can be checked through ErrorType like any other
    /// reply.
    /// </summary>
    public class MessengerRatingResponse : MessengerEmptyResponse
    {
        /// <summary>
        /// Plain ints that stay 0 when the reply omits them.
        /// </summary>
        [JsonProperty("preEndTime")]
        [XmlElement("preEndTime")]
        public int PreEndTime { get; set; }

        [JsonProperty("endTime")]
        [XmlElement("endTime")]
        public int EndTime { get; set; }

        [JsonProperty("points")]
        [XmlElement("points")]
        public List<MessengerRatingPoint> Points { get; set; }
    }

    public class MessengerRatingPoint
    {
        [JsonProperty("no")]
        [XmlElement("no")]
        public int No { get; set; }

        [JsonProperty("subPoints")]
        [XmlElement("subPoints")]
        public List<MessengerRatingSubPoint> SubPoints { get; set; }
    }
}
