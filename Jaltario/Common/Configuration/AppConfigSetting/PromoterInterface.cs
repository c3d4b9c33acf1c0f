/*
 * Three flags, for message, registration and authentication, read as XML elements; Param holds one
 * under promoterCode, and each flag is false when its element is missing.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    using System.Xml.Serialization;

    public class PromoterInterface
    {
        [XmlElement("enabledMessage")]
        public bool EnabledMessage { get; set; }

        [XmlElement("enabledRegistration")]
        public bool EnabledRegistration { get; set; }

        [XmlElement("enabledAuthentication")]
        public bool EnabledAuthentication { get; set; }
    }
}
