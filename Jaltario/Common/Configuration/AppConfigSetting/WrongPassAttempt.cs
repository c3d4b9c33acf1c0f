/*
 * Binds a localeId, a string and an integer count from XML elements; Count is 0 when its element
 * is absent.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    using System;
    using System.Xml.Serialization;

    public class WrongPassAttempt
    {
        [XmlElement("localeId")]
        public String LocaleId { get; set; }

        [XmlElement("string")]
        public String String { get; set; }

        [XmlElement("count")]
        public Int32 Count { get; set; }
    }
}
