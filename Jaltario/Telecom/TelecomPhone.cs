/*
 * XML shape of one phone: a masked number and an encrypted number. TelecomManager.GetBalanceInfo
 * sends the encrypted number.
 */
using System.Xml.Serialization;

namespace Jaltario.Telecom
{
    public class TelecomPhone
    {
        [XmlElement("maskPhoneNumber")]
        public string MaskPhoneNumber { get; set; }

        [XmlElement("encryptPhoneNumber")]
        public string EncryptPhoneNumber { get; set; }
    }
}
