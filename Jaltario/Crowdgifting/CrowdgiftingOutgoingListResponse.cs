/*
 * Reads an XML response whose requests element wraps repeated request items into an array of
 * outgoing crowdgifting requests.
 */
using Jaltario.Common.Models;
using System.Xml.Serialization;

namespace Jaltario.Crowdgifting
{
    [XmlRoot("response")]
    public class CrowdgiftingOutgoingListResponse : EmptyResponse
    {
        [XmlArray("requests")]
        [XmlArrayItem("request", typeof(OutgoingCrowdgiftingRequest))]
        public OutgoingCrowdgiftingRequest[] OugoingRequests { get; set; }
    }
}
