/*
 * XML shape of a card-blocking claim: card, reason and full name, each a Field.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class BlockingCardClaimDocument
    {
        [XmlElement("card")]
        public Field Card;
        [XmlElement("reason")]
        public Field Reason;
        [XmlElement("fullName")]
        public Field FullName;
    }
}
