/*
 * Maps a loans response whose "elements" list holds "element" items into an Element array.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot(ElementName = "response")]
    public class LoansAbstractResponse : EmptyResponse
    {
        [XmlArray("elements")]
        [XmlArrayItem("element", typeof(Element))]
        public Element[] Elements;
    }
}
