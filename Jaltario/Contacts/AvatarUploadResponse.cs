/*
 * Binds a response root that adds a path element to EmptyResponse.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Contacts
{
    [XmlRoot("response")]
    public class AvatarUploadResponse : EmptyResponse
    {
        [XmlElement("path")] public string Path;
    }
}
