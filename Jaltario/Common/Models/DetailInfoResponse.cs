/*
 * Maps a response whose "detail" element is deserialized as T.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class DetailInfoResponse<T> : EmptyResponse
    {
        [XmlElement("detail")]
        public T Detail;
    }
}
