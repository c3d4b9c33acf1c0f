/*
 * Reply to a password check carrying the badAuthDelay element as raw, unparsed text next to the
 * status.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class CheckPasswordResponse : EmptyResponse
    {
        [XmlElement("badAuthDelay")]
        public string BadAuthDelay;
    }
}
