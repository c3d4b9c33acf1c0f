/*
 * Maps a "response" XML root carrying one url element, read as a plain string.
 */
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.Common.Models
{
    [System.Xml.Serialization.XmlRootAttribute("response")]
    public class ThanksBonusResponse : EmptyResponse
    {
        [System.Xml.Serialization.XmlElement("url")]
        public string Url;
    }
}
