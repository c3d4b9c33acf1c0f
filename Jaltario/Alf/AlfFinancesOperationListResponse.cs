/*
 * Deserializes a response element into the Alf service status plus an operations list, where each
 * operation child becomes an AlfOperation through XmlSerializer.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Alf
{
    [XmlRoot("response")]
    public class AlfFinancesOperationListResponse : EmptyResponse
    {
        [XmlElement("alfServiceStatus")]
        public AlfServiceStatus AlfServiceStatus;

        [XmlArray("operations")]
        [XmlArrayItem ("operation" , typeof(AlfOperation))]
        public List<AlfOperation> Operations { get; set; }

    }

}
