/*
 * Reply to a limit check: the shared status plus a balance element parsed into Money.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class CheckLimitResponse : EmptyResponse
    {
        [XmlElement("balance")]
        public Money Balance;
    }
}
