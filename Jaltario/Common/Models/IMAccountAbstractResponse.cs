/*
 * Maps a response whose "elements" list holds "element" items into an IMAccountElement array.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class IMAccountAbstractResponse : EmptyResponse
    {
        [XmlArray("elements")]
        [XmlArrayItem("element", typeof(IMAccountElement))]
        public IMAccountElement[] Elements;
    }
}
