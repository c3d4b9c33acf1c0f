/*
 * Reply after choosing a region: status, the person element, and loginCompleted, which reads as
 * false when its element is absent.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    [XmlRoot("response")]
    public class ChooseRegionResponse : EmptyResponse
    {
        [XmlElement("loginCompleted")]
        public bool LoginCompleted;

        [XmlElement("person")]
        public PersonType Person;

    }
}
