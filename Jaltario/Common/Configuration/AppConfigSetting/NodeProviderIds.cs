/*
 * Holds an id attribute plus billing, service and provider identifier elements for one node;
 * ServicePaymentBannerData lists these, and the class implements INodeSetting.
 */
using System;
using System.Xml.Serialization;

namespace Jaltario.Common.Configuration.AppConfigSetting
{
    public class NodeProviderIds : INodeSetting
    {
        [XmlAttribute("id")]
        public String Id { get; set; }

        [XmlElement("billingId")]
        public String BillingId { get; set; }

        [XmlElement("serviceId")]
        public String ServiceId { get; set; }

        [XmlElement("providerId")]
        public String ProviderId { get; set; }
    }
}
