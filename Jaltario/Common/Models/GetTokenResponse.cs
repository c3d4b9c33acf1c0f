/*
 * Token reply: the token and host elements are read into settable string properties next to the
 * inherited status.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class GetTokenResponse : EmptyResponse
    {
        [XmlElement("token")]
        public string Token { get; set; }

        [XmlElement("host")]
        public string Host { get; set; }
    }
}
