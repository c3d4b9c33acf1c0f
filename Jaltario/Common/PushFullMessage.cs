/*
 * Describes the XML shape of a full push message for XmlSerializer: a message root that holds a
 * text, a parameters block and an attributes block. Every value except the two EnumHolder members
 * is kept as a raw string, including sums, dates and times. Any parsing is therefore left to
 * whatever code reads the object.
 */
using System.Xml.Serialization;
using JetBrains.Annotations;
using Jaltario.Common.Db;
using Jaltario.Core;

namespace Jaltario.Common
{
    /// <summary>
    /// XmlSerializer needs the implicit public parameterless constructor and public members it can
    /// set. Any of the three parts that is absent from the XML stays null.
    /// </summary>
    [XmlRoot("message")]
    public class PushFullMessage
    {
        /// <summary>
        /// none is the first member, so it is the default value of PushSubType.
        /// </summary>
        public enum PushSubType
        {
            none,
            accumulatedRequest,
            payRequest,
            rejectRequest,
            otherRequest,
            createRequest
        }

        [XmlElement("text")]
        [CanBeNull]
        public string Text;

        [XmlElement("parameters")]
        [CanBeNull]
        public PushParameters Parameters;

        [XmlElement("attributes")]
        [CanBeNull]
        public PushAttributes Attributes;


        /// <summary>
        /// Holds the delivery settings of the message. The start and stop times stay strings and
        /// are not parsed here.
        /// </summary>
        public class PushParameters
        {
            [XmlElement("privacyType")]
            [CanBeNull]
            public string PrivacyType;

            [XmlElement("publicityType")]
            [CanBeNull]
            public string PublicityType;


            [XmlElement("smsBackup")]
            [CanBeNull]
            public string SmsBackup;

            [XmlElement("notificationType")]
            [CanBeNull]
            public EnumHolder<MfmNotificationType> NotificationType;


            [XmlElement("startTime")]
            [CanBeNull]
            public string StartTime;

            [XmlElement("stopTime")]
            [CanBeNull]
            public string StopTime;
        }

        public class PushAttributes
        {
            [XmlElement("subType")]
            public EnumHolder<PushSubType> SubType { get; set; }


            [XmlElement("id")]
            [CanBeNull]
            public string Id { get; set; }

            [XmlElement("fullName")]
            [CanBeNull]
            public string FullName { get; set; }

            [XmlElement("phones")]
            [CanBeNull]
            public string Phones { get; set; }

            [XmlElement("state")]
            [CanBeNull]
            public string State { get; set; }

            /// <summary>
            /// The element name reccomendSum must match the incoming XML exactly. Renaming the
            /// property is fine, but changing this attribute string stops that value from being
            /// read.
            /// </summary>
            [XmlElement("reccomendSum")]
            [CanBeNull]
            public string ReccomendSum { get; set; }

            [XmlElement("requiredSum")]
            [CanBeNull]
            public string RequiredSum { get; set; }


            [XmlElement("createdDate")]
            [CanBeNull]
            public string CreatedDate { get; set; }


            [XmlElement("message")]
            [CanBeNull]
            public string Message { get; set; }


            [XmlElement("avatar")]
            [CanBeNull]
            public string Avatar { get; set; }

            [XmlElement("accumulatedSum")]
            [CanBeNull]
            public string AccumulatedSum { get; set; }


            [XmlElement("sum")]
            [CanBeNull]
            public string Sum { get; set; }

            [XmlElement("senderPhone")]
            [CanBeNull]
            public string SenderPhone { get; set; }
        }
    }
}
