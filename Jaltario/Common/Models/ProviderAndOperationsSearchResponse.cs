/*
 * Maps a search response carrying two lists: payments and history operations. Each array is
 * wrapped in its own XML element and uses its own item element name.
 */
using Jaltario.Payments;
using Newtonsoft.Json;

namespace Jaltario.Common.Models
{
    [System.Xml.Serialization.XmlRootAttribute("response")]
    public class ProviderAndOperationsSearchResponse : EmptyResponse
    {
        [System.Xml.Serialization.XmlArrayItemAttribute("payment", typeof(Payment))]
        [System.Xml.Serialization.XmlArrayAttribute("payments")]
        public Payment[] Payments;

        [System.Xml.Serialization.XmlArrayAttribute("operations")]
        [System.Xml.Serialization.XmlArrayItemAttribute("operation", typeof(HistoryOperation))]
        public HistoryOperation[] Operations;
    }
}
