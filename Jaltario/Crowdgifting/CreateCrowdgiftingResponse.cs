/*
 * Declares the XML response type that adds a text limit element to the base response's members.
 */
using Jaltario.Common.Models;
using System.Xml.Serialization;

namespace Jaltario.Crowdgifting
{
    [XmlRoot("response")]
    public class CreateCrowdgiftingResponse : EmptyResponse
    {
        [XmlElement("limit")]
        public string Limit { get; set; }
    }
}
