/*
 * Maps a response whose "elements" list holds "element" items into an AutopaymentElement array.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class AutopaymentsAbstractResponse : EmptyResponse
    {
        [XmlArray("elements")]
        [XmlArrayItem("element", typeof(AutopaymentElement))]
        public AutopaymentElement[] Elements;
    }
}
