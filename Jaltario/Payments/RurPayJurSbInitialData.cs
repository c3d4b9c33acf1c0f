/*
 * Maps payment initial data: operationUID as a string, field items wrapped in fields, and a bool
 * autoPaymentSupported that is false when absent.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class RurPayJurSbInitialData
    {
        [XmlElement("operationUID")]
        public string OperationUid;

        [XmlArray("fields")]
        [XmlArrayItem("field")]
        public Field[] Fields;

        [XmlElement("availableFromResources")]
        public Field AvailableFromResources;

        [XmlElement("autoPaymentSupported")]
        public bool AutoPaymentSupported;
    }
}
