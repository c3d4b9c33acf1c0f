/*
 * Extends PaymentResponse with a requestIsClosed flag read from the response root.
 */
using System.Xml.Serialization;
using Jaltario.Payments;

namespace Jaltario.Crowdgifting
{
    [XmlRoot("response")]
    public class CrowdgiftinPaymentResponse : PaymentResponse
    {
        [XmlElement("requestIsClosed")] public bool RequestIsClosed;
    }
}
