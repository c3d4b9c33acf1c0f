/*
 * Identifies a tarif plan by its id attribute and lists its PhoneNumber entries; Param holds these
 * under tarifPlans.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    using System;
    using System.Xml.Serialization;

    public class TarifPlan
    {
        [XmlAttribute("id")]
        public String Id { get; set; }

        [XmlArray("phoneNumbers")]
        [XmlArrayItem("phoneNumber", typeof(PhoneNumber))]
        public PhoneNumber[] PhoneNumbers { get; set; }
    }
}
