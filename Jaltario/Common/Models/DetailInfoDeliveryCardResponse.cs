/*
 * Maps a card-delivery details response: the issue status, the date the card is ready, the office
 * address and recommendations, each from its own element.
 */
using System.Xml.Serialization;
using Jaltario.Core;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class DetailInfoDeliveryCardResponse : EmptyResponse
    {
        [XmlElement("issuestatus")]
        public DeliveryCardStatus CardStatus;

        [XmlElement("cardReadyDate")]
        public DateTimeHolder CardReadyDate;

        [XmlElement("officeaddress")]
        public string OfficeAddress;

        [XmlElement("recomendations")]
        public string Recomendations;
    }
}
