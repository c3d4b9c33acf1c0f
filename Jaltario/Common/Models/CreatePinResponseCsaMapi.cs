/*
 * PIN-creation reply holding only a nullable loginCompleted flag and a loginData element besides
 * the status.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class CreatePinResponseCsaMapi : EmptyResponse
    {
        [XmlElement("loginCompleted")]
        public bool? LoginCompleted;
        [XmlElement("loginData")]
        public LoginData LoginData;
    }
}
