/*
 * Describes for XmlSerializer the XML of a P2P auto-transfer claim as a three-level tree. The root
 * holds document data, the source resource and a message, plus a receiver block with receiver type
 * and sub-type and with toResource, externalCardNumber and externalPhoneNumber as separate
 * optional Fields. autoSubDetails carries the name, type and dates, plus an always block holding
 * event type, next pay date and sell amount. Nested objects exist only when their elements appear.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class P2PAutoTransferClaimFields
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("number")]
        public Field Number;

        [XmlElement("receiver")]
        public P2PAutoTransferClaiimReciver Receiver;

        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("messageToReceiver")]
        public Field MessageToReceiver;

        [XmlElement("autoSubDetails")]
        public P2PAutoTransferClaimAutoSubDetails AutoSubDetails;
    }

    public class P2PAutoTransferClaiimReciver
    {
        [XmlElement("receiverType")]
        public Field ReceiverType;

        [XmlElement("receiverSubType")]
        public Field ReceiverSubType;

        [XmlElement("toResource")]
        public Field ToResource;

        [XmlElement("externalCardNumber")]
        public Field ExternalCardNumber;

        [XmlElement("externalPhoneNumber")]
        public Field ExternalPhoneNumber;
    }

    public class P2PAutoTransferClaimAutoSubDetails
    {
        [XmlElement("longOfferStartDate")]
        public Field LongOfferStartDate;

        [XmlElement("updateDate")]
        public Field UpdateDate;

        [XmlElement("autoSubName")]
        public Field AutoSubName;

        [XmlElement("autoSubType")]
        public Field AutoSubType;

        /// <summary>
        /// Bound to an element literally named always; its type is the only further nesting under
        /// autoSubDetails.
        /// </summary>
        [XmlElement("always")]
        public P2PAutoTransferClaimAutoSubDetailsAlways Always;
    }

    public class P2PAutoTransferClaimAutoSubDetailsAlways
    {
        [XmlElement("longOfferEventType")]
        public Field LongOfferEventType;

        [XmlElement("nextPayDate")]
        public Field NextPayDate;

        [XmlElement("sellAmount")]
        public Field SellAmount;
    }
}
