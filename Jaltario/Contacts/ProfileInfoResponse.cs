/*
 * Binds a response root that adds a detail element, read as PersonType.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Contacts
{
    [XmlRoot("response")]
    public class ProfileInfoResponse : EmptyResponse
    {
        [XmlElement("detail")] public PersonType Detail;
    }
}
