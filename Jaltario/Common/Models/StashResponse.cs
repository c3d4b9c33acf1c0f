/*
 * Maps a "response" XML root whose single stash element is read as a string.
 */
namespace Jaltario.Common.Models
{
    [System.Xml.Serialization.XmlRootAttribute("response")]
    public class StashResponse : EmptyResponse
    {
        [System.Xml.Serialization.XmlElement("stash")]
        public string Stash;
    }
}
