/*
 * XML root named "response" that extends EmptyResponse with the phone-list element read by
 * TelecomManager.GetPhoneList.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Telecom
{
    [XmlRoot("response")]
    public class TelecomPhoneListResponse : EmptyResponse
    {
        [XmlElement("daldaRexPhonesList")]
        public DaldaRexPhonesList DaldaRexPhonesList { get; set; }
    }
}
