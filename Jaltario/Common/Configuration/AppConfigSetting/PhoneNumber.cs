/*
 * Phone number taken from the element's text, with country, extra info and pin attributes.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    using System;
    using System.Xml.Serialization;

    public class PhoneNumber
    {
        [XmlAttribute("cntr")]
        public String Country { get; set; }
        [XmlAttribute("addInfo")]
        public String AddInfo { get; set; }
        [XmlAttribute("pin")]
        public String Pin { get; set; }
        [XmlText]
        public String Number { get; set; }

        /// <summary>
        /// Adds the pin after a comma only when asked and the pin is non-empty: for Number 123 and
        /// Pin 45, GetNumber(true) gives "123,45" and GetNumber() gives "123".
        /// </summary>
        public String GetNumber(bool isNeedPin = false)
        {
            return isNeedPin && !String.IsNullOrEmpty(Pin) ? String.Format("{0},{1}", Number, Pin) : String.Format("{0}", Number);
        }
    }
}
