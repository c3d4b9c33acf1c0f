/*
 * Reads an XML response carrying a single outgoing crowdgifting request under its request element.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Crowdgifting
{
    [XmlRoot("response")]
    public class CrowdgiftingOutgoingDetailsResponse : EmptyResponse
    {
        [XmlElement("request")]
        public OutgoingCrowdgiftingRequest OutgoingRequest { get; set; }
    }
}
