/*
 * Payload that Banner.IsValid requires when the action kind is ServicePayment: a header, service
 * name, description and icon, plus a list of NodeProviderIds entries.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    using System;
    using System.Xml.Serialization;

    public class ServicePaymentBannerData
    {
        [XmlElement("paymentHeader")]
        public String PaymentHeader { get; set; }

        [XmlElement("serviceName")]
        public String ServiceName { get; set; }

        [XmlElement("serviceDescription")]
        public String ServiceDescription { get; set; }

        [XmlElement("serviceIcon")]
        public String ServiceIcon { get; set; }

        /// <summary>
        /// The wrapper element is named nodeSettings with node children, yet the items bind to
        /// NodeProviderIds, not NodeSetting.
        /// </summary>
        [XmlArray("nodeSettings")]
        [XmlArrayItem("node", typeof(NodeProviderIds))]
        public NodeProviderIds[] ProviderIds { get; set; }
    }
}
