/*
 * Holds the initial data of an IMA payment as eight Field members, each bound by XmlSerializer to
 * one exact, case-sensitive child element name; buy amount, sell amount and exactAmount arrive as
 * separate elements.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class IMAPaymentInitialData
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("toResource")]
        public Field ToResource;

        [XmlElement("buyAmount")]
        public Field BuyAmount;

        [XmlElement("sellAmount")]
        public Field SellAmount;

        [XmlElement("exactAmount")]
        public Field ExactAmount;

        [XmlElement("operationCode")]
        public Field OperationCode;
    }
}
