/*
 * Reads an XML response whose responses element wraps repeated response items into an array of
 * incoming crowdgifting requests.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;

namespace Jaltario.Crowdgifting
{
    [XmlRoot("response")]
    public class CrowdgiftingIncomingListResponse : EmptyResponse
    {
        /// <summary>
        /// Each item element is named response, the same as the root, so the item name only applies
        /// inside the responses wrapper.
        /// </summary>
        [XmlArray("responses")]
        [XmlArrayItem("response", typeof(IncomingCrowdgiftingRequest))]
        public IncomingCrowdgiftingRequest[] IncomingRequests { get; set; }
    }
}
