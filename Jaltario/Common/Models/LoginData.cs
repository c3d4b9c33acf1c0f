/*
 * Pairs a host and a token from XML as public fields, which raise no change notifications.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public class LoginData : ModelBase
    {
        [XmlElement("host")]
        public string Host;

        [XmlElement("token")]
        public string Token;
    }
}
