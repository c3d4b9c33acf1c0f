/*
 * Reads an XML response whose count element is kept as raw text and never parsed here.
 */
using Jaltario.Common.Models;
using System.Xml.Serialization;

namespace Jaltario.Crowdgifting
{
    [XmlRoot("response")]
    public class CrowdgiftingRequestCountResponse : EmptyResponse
    {
        [XmlElement("count")]
        public string Count { get; set; }
    }
}
