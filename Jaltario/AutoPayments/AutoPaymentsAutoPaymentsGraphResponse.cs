/*
 * Maps a response root whose elements wrapper holds one element node per AutoPaymentsGraphElement.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.AutoPayments
{
    [XmlRoot("response")]
    public class AutoPaymentsAutoPaymentsGraphResponse : EmptyResponse
    {
        [XmlArray("elements"), XmlArrayItem("element", typeof(AutoPaymentsGraphElement))]
        public AutoPaymentsGraphElement[] Elements { get; set; }
    }
}
