/*
 * Lists device details that are written as XML attributes of a single element, from the collection
 * time and hardware identifiers to network codes, screen size and an emulator flag. Every member
 * is a public field, so the serializer reads and writes them directly without change notification.
 */
using System.Xml.Serialization;

namespace Jaltario.Fraud
{
    internal class FraudInfoResult
    {
        /// <example> 2011-12-03T10:15:30Z </example>
        [XmlAttribute("TIMESTAMP")]
        public string TimeStamp;

        [XmlAttribute("HardwareID")]
        public string HardwareID;

        [XmlAttribute("SIM_ID")]
        public string SimId;

        [XmlAttribute("PhoneNumber")]
        public string PhoneNumber;

        [XmlAttribute("DeviceModel")]
        public string DeviceModel;

        [XmlAttribute("MultitaskingSupported")]
        public bool MultitaskingSupported;

        [XmlAttribute("DeviceName")]
        public string DeviceName;

        [XmlAttribute("DeviceSystemName")]
        public string DeviceSystemName;

        [XmlAttribute("DeviceSystemVersion")]
        public string DeviceSystemVersion;

        [XmlAttribute("Languages")]
        public string Languages;

        [XmlAttribute("WiFiMacAddress")]
        public string WiFiMacAddress;

        [XmlAttribute("CellTowerId")]
        public string CellTowerId;

        [XmlAttribute("LocationAreaCode")]
        public string LocationAreaCode;

        [XmlAttribute("ScreenSize")]
        public string ScreenSize;

        [XmlAttribute("RSA_ApplicationKey")]
        public string RsaApplicationKey;

        [XmlAttribute("MCC")]
        public string Mcc;

        [XmlAttribute("MNC")]
        public string Mnc;

        [XmlAttribute("OS_ID")]
        public string OsId;

        /// <summary>
        /// The serializer leaves this attribute out when the value equals -1; the attribute does
        /// not set the field, which still starts at 0.
        /// </summary>
        [XmlAttribute("Emulator"), System.ComponentModel.DefaultValue(-1)]
        public int Emulator;

        [XmlAttribute("SDK_VERSION")]
        public string SdkVersion;
    }
}
