/*
 * Image reply whose bytes are kept out of XML handling, so Content holds only what code assigns
 * directly.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class ImageResponse : EmptyResponse
    {
        [XmlIgnore]
        public byte[] Content;
    }
}
