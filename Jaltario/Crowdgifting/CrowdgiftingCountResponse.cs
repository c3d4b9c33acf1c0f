/*
 * Binds the count element of a response root as raw text, not as a number.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Crowdgifting
{
    [XmlRoot("response")]
    public class CrowdgiftingCountResponse : EmptyResponse
    {
        [XmlElement("count")]
        public string Count { get; set; }
    }
}
