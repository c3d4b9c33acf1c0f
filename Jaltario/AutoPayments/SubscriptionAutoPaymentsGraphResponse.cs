/*
 * Maps a response root whose elements wrapper holds one element node per SubscriptionGraphElement.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.AutoPayments
{
    [XmlRoot("response")]
    public class SubscriptionAutoPaymentsGraphResponse : EmptyResponse
    {
        [XmlArray("elements"), XmlArrayItem("element", typeof(SubscriptionGraphElement))]
        public SubscriptionGraphElement[] Elements { get; set; }
    }
}
