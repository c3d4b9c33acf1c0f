/*
 * Deserializes a response element that carries only the Alf service status on top of
 * EmptyResponse.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Alf
{
    [XmlRoot("response")]
    public class AlfFinancesStatusResponse : EmptyResponse
    {
        [XmlElement("alfServiceStatus")]
        public AlfServiceStatus AlfServiceStatus;
    }
}
